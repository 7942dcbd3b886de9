using System;

namespace KwlInbetriebnahme.Model
{
    /// <summary>
    /// Group entry: opens the parameters of its GroupId.
    /// </summary>
    [Serializable]
    public class ParameterGroup : ParameterBase
    {
        public override string Name { get; set; }
        public string IconPath { get; set; }

        public override string Value
        {
            get { return RawValue; }
        }
    }

    /// <summary>
    /// Top entry of the parameter tree.
    /// </summary>
    [Serializable]
    public class RootParameter : ParameterBase
    {
        public override string Name { get; set; }
        public string IconPath { get; set; }

        public override string Value
        {
            get { return RawValue; }
        }
    }

    /// <summary>
    /// Action run on entering or leaving a group.
    /// </summary>
    [Serializable]
    public class ParameterAction
    {
    }
}
