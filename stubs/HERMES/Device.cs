// Stand-in for the maker's HERMES device library (not served): the connected unit, held in memory
// and saved to or loaded from the stand-in's own XML dataset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace HERMES.Interface
{
    /// <summary>
    /// A unit with its parameters by ID.
    /// </summary>
    public class Device
    {
        public Dictionary<ushort, Parameter> Parameters { get; } = new Dictionary<ushort, Parameter>();

        public void WriteToDevice(ushort id, ushort subId, string value)
        {
            Parameters[id].WriteToDevice(value, subId);
        }

        public void ReadAllParameterValues(bool refresh)
        {
            foreach (var parameter in Parameters.Values)
            {
                parameter.ReadFromDevice();
            }
        }

        /// <summary>
        /// The in-memory unit has no connection to close.
        /// </summary>
        public void Disconnect()
        {
        }

        /// <summary>
        /// Saves every parameter with its ID, access modes and the values of its sub-IDs.
        /// </summary>
        public void WriteToFile(string path)
        {
            new XElement("Device",
                Parameters.Values.Select(p => new XElement("Parameter",
                    new XAttribute("Id", p.ParameterID),
                    new XAttribute("AccessModes", p.AccessModes),
                    new XAttribute("SubIDCount", p.SubIDCount),
                    p.Values.Select((value, subId) => value == null ? null :
                        new XElement("Value", new XAttribute("SubId", subId), value)))))
                .Save(path);
        }

        public static Device ReadFromFile(string path)
        {
            var device = new Device();
            foreach (var element in XElement.Load(path).Elements("Parameter"))
            {
                var parameter = new Parameter
                {
                    ParameterID = (ushort)(int)element.Attribute("Id"),
                    AccessModes = (ParameterAccessMode)Enum.Parse(typeof(ParameterAccessMode), (string)element.Attribute("AccessModes") ?? "Unnamed"),
                    Values = new string[(int?)element.Attribute("SubIDCount") ?? 1]
                };
                foreach (var value in element.Elements("Value"))
                {
                    parameter.WriteToDevice(value.Value, (ushort)(int)value.Attribute("SubId"));
                }
                device.Parameters.Add(parameter.ParameterID, parameter);
            }
            return device;
        }
    }
}
