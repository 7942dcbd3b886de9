// Stand-in for the maker's HERMES device library (not served): one parameter of the in-memory unit.
using System;
using System.Collections;
using System.Globalization;

namespace HERMES.Interface
{
    /// <summary>
    /// One parameter of the unit. Each sub-ID holds its value as text in the current culture, or
    /// null where the unit holds none.
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// Parameter 4 is the unit's command register.
        /// </summary>
        private const ushort CommandParameterId = 4;

        public ushort ParameterID { get; set; }

        public ParameterAccessMode AccessModes { get; set; }

        public string[] Values { get; set; } = new string[0];

        public ushort SubIDCount
        {
            get { return (ushort)Values.Length; }
        }

        /// <summary>
        /// An array writes its elements to sub-IDs 0..n-1; any other value writes its text to subId.
        /// </summary>
        public void WriteToDevice<T>(T value, ushort subId = 0)
        {
            if (value is IEnumerable elements && !(value is string))
            {
                ushort index = 0;
                foreach (var element in elements)
                {
                    SetValue(index++, ToText(element));
                }
            }
            else
            {
                SetValue(subId, ToText(value));
            }
        }

        public T ReadFromDevice<T>(ushort subId)
        {
            string text = subId < Values.Length ? Values[subId] : null;
            if (typeof(T) == typeof(string))
            {
                return (T)(object)text;
            }
            return string.IsNullOrEmpty(text) ? default(T) : (T)Convert.ChangeType(text, typeof(T), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Reads every sub-ID.
        /// </summary>
        public T[] ReadFromDevice<T>()
        {
            var result = new T[Values.Length];
            for (ushort i = 0; i < result.Length; i++)
            {
                result[i] = ReadFromDevice<T>(i);
            }
            return result;
        }

        /// <summary>
        /// Refreshes the parameter from the unit. The in-memory unit holds its values already; a
        /// command written to the command register counts as done and reads back "0".
        /// </summary>
        public void ReadFromDevice()
        {
            if (ParameterID == CommandParameterId)
            {
                SetValue(0, "0");
            }
        }

        /// <summary>
        /// Sub-ID 0 as text.
        /// </summary>
        public string RawValue()
        {
            return ReadFromDevice<string>(0);
        }

        private void SetValue(ushort subId, string text)
        {
            if (subId >= Values.Length)
            {
                var values = Values;
                Array.Resize(ref values, subId + 1);
                Values = values;
            }
            Values[subId] = text;
        }

        private static string ToText(object value)
        {
            return value == null ? null : Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }
}
