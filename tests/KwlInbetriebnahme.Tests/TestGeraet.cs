using System.Collections.Generic;
using HERMES.Interface;

namespace KwlInbetriebnahme.Tests
{
    /// <summary>
    /// Builds a stand-in unit with the given parameters and their sub-ID values.
    /// </summary>
    internal static class TestGeraet
    {
        public static Device Mit(params (ushort Id, string[] Werte)[] parameter)
        {
            var device = new Device();
            foreach (var (id, werte) in parameter)
            {
                device.Parameters[id] = new Parameter { ParameterID = id, AccessModes = ParameterAccessMode.WriteActive, Values = werte };
            }
            return device;
        }
    }
}
