using System;
using System.Collections.Generic;
using System.Globalization;
using HERMES.Interface;

namespace KwlInbetriebnahme.Generic
{
    /// <summary>
    /// Reads parameter values from the connected device for one polling cycle. Each sub-ID is read
    /// from the device once per cycle and kept until the next ParameterCrawlerDoWork.
    /// </summary>
    public class ParameterCrawler
    {
        private readonly Device _device;
        private readonly Dictionary<uint, string> _cache = new Dictionary<uint, string>();

        public ParameterCrawler(Device dev)
        {
            _device = dev;
        }

        /// <summary>
        /// Starts a new read cycle: values kept from the previous cycle are read again.
        /// </summary>
        public void ParameterCrawlerDoWork()
        {
            _cache.Clear();
        }

        /// <summary>
        /// Text of the sub-ID; with cached false it is read straight from the device. A missing
        /// parameter throws KeyNotFoundException.
        /// </summary>
        public string RawValue(ushort paraId, ushort subId, bool cached = true)
        {
            if (!cached)
            {
                return _device.Parameters[paraId].ReadFromDevice<string>(subId);
            }

            uint key = ((uint)paraId << 16) | subId;
            string value;
            if (!_cache.TryGetValue(key, out value))
            {
                value = _device.Parameters[paraId].ReadFromDevice<string>(subId);
                _cache[key] = value;
            }
            return value;
        }

        /// <summary>
        /// Typed read of the sub-ID; an array type reads every sub-ID of the parameter.
        /// </summary>
        public T ReadFromDevice<T>(ushort paraId, ushort subId = 0)
        {
            if (typeof(T).IsArray)
            {
                Type elementType = typeof(T).GetElementType();
                var values = Array.CreateInstance(elementType, _device.Parameters[paraId].SubIDCount);
                for (ushort i = 0; i < values.Length; i++)
                {
                    values.SetValue(Convert(RawValue(paraId, i), elementType), i);
                }
                return (T)(object)values;
            }
            return (T)Convert(RawValue(paraId, subId), typeof(T));
        }

        /// <summary>
        /// Empty text gives the type's default value.
        /// </summary>
        private static object Convert(string text, Type type)
        {
            if (string.IsNullOrEmpty(text))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return System.Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
        }
    }
}
