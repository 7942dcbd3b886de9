// Stand-in for the maker's HERMES device library (not served): the device and sensor type numbers
// of the unit, and the namespaces the project imports.

namespace HERMES.Common
{
    /// <summary>
    /// Measurement type of a learned EnOcean device.
    /// </summary>
    public enum EnOceanDeviceType_e
    {
        ENOCEAN_DEVICE_TASTER = 1,
        ENOCEAN_DEVICE_TEMPERATUR = 2,
        ENOCEAN_DEVICE_RF = 3,
        ENOCEAN_DEVICE_CO2 = 4,
        ENOCEAN_DEVICE_VOC = 5
    }
}

namespace HERMES.Interface
{
    /// <summary>
    /// Type of a sensor connected to the unit.
    /// </summary>
    public enum SensorTyp_e
    {
        SENSOR_TYP_NONE = 0,
        SENSOR_TYP_CO2,
        SENSOR_TYP_RF,
        SENSOR_TYP_VOC,
        SENSOR_TYP_CO2_RF,
        SENSOR_TYP_VOC_RF,
        SENSOR_TYP_DIGITAL
    }
}

namespace HERMES.Interface.Services
{
    public static class Ioc
    {
    }
}

namespace HERMES.Util.Extensions
{
    public static class Extensions
    {
    }
}
