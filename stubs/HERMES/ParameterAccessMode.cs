// Stand-in for the maker's HERMES device library (not served): how a parameter of the unit may be
// accessed.
using System;

namespace HERMES.Interface
{
    /// <summary>
    /// Access flags of a device parameter.
    /// </summary>
    [Flags]
    public enum ParameterAccessMode
    {
        Unnamed = 0,
        WriteActive = 1
    }
}
