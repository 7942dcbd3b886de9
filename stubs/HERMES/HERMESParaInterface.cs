// Stand-in for the maker's HERMES device library (not served): the interface to the connected
// units, which opens a stand-in dataset file as the unit.
using System.Collections.Generic;

namespace HERMES.Interface
{
    /// <summary>
    /// Holds the connected units.
    /// </summary>
    public class HERMESParaInterface
    {
        public List<Device> Devices { get; } = new List<Device>();

        /// <summary>
        /// Opens the dataset file named by device as the connected unit.
        /// </summary>
        public Device Connect(string device)
        {
            var connected = Device.ReadFromFile(device);
            Devices.Add(connected);
            return connected;
        }

        public void DropDevice(Device device)
        {
            Devices.Remove(device);
        }
    }
}
