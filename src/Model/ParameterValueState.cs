using System;

namespace KwlInbetriebnahme.Model
{
    /// <summary>
    /// One state of a parameter: the device value Key and its text Value.
    /// </summary>
    [Serializable]
    public class ParameterValueState
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// A state that the user can select, such as a day of a schedule.
    /// </summary>
    [Serializable]
    public class ParameterValueStateSelection : ParameterValueState
    {
        public bool Selected { get; set; }
    }

    /// <summary>
    /// An output of the switch test and whether it is active.
    /// </summary>
    [Serializable]
    public class ParameterDependencyElement
    {
        public string Identifier { get; set; }
        public bool IsEnabled { get; set; }
    }

    /// <summary>
    /// A device value, addressed by ParaId and SubId, that a message depends on.
    /// </summary>
    [Serializable]
    public class ParameterCheck
    {
        public string ParaId { get; set; }
        public string SubId { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// One point of the schedule graph.
    /// </summary>
    [Serializable]
    public class MultiDataValue
    {
        public int DependentValue { get; set; }
        public int IndependentValue { get; set; }
    }

    /// <summary>
    /// A schedule day to be written, with the days it goes to.
    /// </summary>
    [Serializable]
    public class ZeitprogrammEdit
    {
        public bool[] AuswahlTage { get; set; }
        public bool[] AuswahlTargetTage { get; set; }
        public ZeitprogrammTag Tag { get; set; }
    }
}
