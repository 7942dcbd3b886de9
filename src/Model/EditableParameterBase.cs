using System;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;

namespace KwlInbetriebnahme.Model
{
    /// <summary>
    /// Parameter that the user can edit and write back to the device.
    /// </summary>
    [Serializable]
    public abstract class EditableParameterBase : ParameterBase
    {
        public virtual float MinValue { get; set; }
        public virtual float MaxValue { get; set; }
        public float Increment { get; set; }

        /// <summary>
        /// Caption of the editor.
        /// </summary>
        public string EditText { get; set; }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            RawValue = ReadRawValue(crawler);
        }
    }
}
