/*
 * Read-only parameters only show the unit's value. On each read they store the raw text from the
 * crawler in RawValue, and Value returns that text unchanged. The concrete subclasses add no
 * members, so they differ only by their type.
 */
using System;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;

namespace KwlInbetriebnahme.Model
{
    /// <summary>
    /// Parameter that only shows the device's value.
    /// </summary>
    [Serializable]
    public abstract class ReadOnlyParameterBase : ParameterBase
    {
        /// <summary>
        /// The name is settable so that the definitions can supply it.
        /// </summary>
        public override string Name { get; set; }

        public override string Value
        {
            get { return RawValue; }
        }

        /// <summary>
        /// The device argument is unused. The value comes only through ReadRawValue with the
        /// crawler.
        /// </summary>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            RawValue = ReadRawValue(crawler);
        }
    }

    [Serializable]
    public class ReadOnlyParameterFloat : ReadOnlyParameterBase
    {
    }

    [Serializable]
    public class ReadOnlyParameterMultiState : ReadOnlyParameterBase
    {
    }

    [Serializable]
    public class ReadOnlyParameterIpSubnet : ReadOnlyParameterBase
    {
    }

    [Serializable]
    public class ReadOnlyParameterString : ReadOnlyParameterBase
    {
    }

    [Serializable]
    public class ReadOnlyParameterVersion : ReadOnlyParameterBase
    {
    }

    [Serializable]
    public class ReadOnlyParameterVirtual : ReadOnlyParameterBase
    {
    }

    [Serializable]
    public class ReadOnlyParameterHinweis : ReadOnlyParameterBase
    {
    }

    [Serializable]
    public class ReadOnlyParameterError : ReadOnlyParameterBase
    {
    }

    [Serializable]
    public class ReadOnlyParameterDatumUhrzeit : ReadOnlyParameterBase
    {
    }

    [Serializable]
    public class ReadOnlyParameterEnOceanDeviceStatus : ReadOnlyParameterBase
    {
    }

    [Serializable]
    public class ParameterSingleError : ReadOnlyParameterBase
    {
    }
}
