using System;
using System.Collections.Generic;

namespace KwlInbetriebnahme.Generic.KwlDataset
{
    /// <summary>
    /// Factory settings of a unit: the value of each parameter sub-ID, read from an XML file.
    /// </summary>
    [Serializable]
    public class ExportDataStructure
    {
        public List<ExportDataElement> ParameterData { get; set; } = new List<ExportDataElement>();
    }

    [Serializable]
    public class ExportDataElement
    {
        public ushort ParameterId { get; set; }
        public ushort ParameterSubId { get; set; }
        public uint Werkseinstellungen { get; set; }
    }
}
