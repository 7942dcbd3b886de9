/*
 * Read-only virtual entry whose text is built from other device parameters, chosen by Identifier.
 * ReadFromDevice asks CreateValueString for the text, which reads raw values through the crawler
 * and turns them into resource strings or formatted text. The result is stored in RawValue on the
 * UI dispatcher thread, and Value returns it unchanged. Sensor identifiers combine an enable flag
 * at EnabledParaId with a type at ParaId, and WLAN identifiers combine two neighbouring parameter
 * ids.
 */
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using KwlInbetriebnahme.ViewModel;
using System;

namespace KwlInbetriebnahme.Model
{
    [System.Serializable]
    public class ParameterVirtualGroup : ParameterBase
    {
        /// <summary>
        /// Text used when Identifier matches no case; if unset, RawValue becomes null.
        /// </summary>
        public string FallbackValue;
        public string Identifier;

        public override string Name { get; set; }
        public string IconPath { get; set; }

        public override string Value => RawValue;
        public string VirtualName { get; set; }

        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
            // The text is built on the calling thread and only the assignment runs on the UI
            // thread; without a running application nothing is stored.
            var str = CreateValueString(Identifier, crawler);

            if (App.Current != null)
            {
                try
                {
                    // Exceptions from the dispatcher call are swallowed, leaving the previous
                    // RawValue in place.
                    App.Current.Dispatcher.Invoke(() => RawValue = str);
                }
                catch { }
            }
        }

        private string CreateValueString(string Ident, ParameterCrawler crawler)
        {
            // Matching is exact and case-sensitive; a null Identifier reaches the default case.
            switch (Ident)
            {
                case "DuoCfgSensor1":
                    return CreateTypeValueStringDuoSensor(crawler, 0);
                case "DuoCfgSensor2":
                    return CreateTypeValueStringDuoSensor(crawler, 1);
                case "CfgSensor1":
                    return CreateTypeValueStringSensor(crawler, 0);
                case "CfgSensor2":
                    return CreateTypeValueStringSensor(crawler, 1);
                case "CfgSensor3":
                    return CreateTypeValueStringSensor(crawler, 2);
                case "CfgSensor4":
                    return CreateTypeValueStringSensor(crawler, 3);
                case "EnOceanAnlern":
                    // Only raw "0" gives AusKlein, any other string gives EinKlein; a missing
                    // resource gives null.
                    if (crawler.RawValue(ParaId, SubId) == "0") return App.Instance.TryFindResource("AusKlein") as string;
                    else return App.Instance.TryFindResource("EinKlein") as string;
                case "EnOceanGeraet":
                    return "";
                case "WlanSsid1":
                    var ssid = crawler.RawValue(ParaId, SubId);
                    // The SSID comes from ParaId and the number from the next id with the same
                    // SubId; an unparsable number becomes 0. Example: "Net" and "-67" give
                    // "Net,Signalstärke: -67 dB".
                    float.TryParse(crawler.RawValue((ushort)(ParaId + 1), SubId), out float dBm);
                    return ssid + ",Signalstärke: " + dBm.ToString() + " dB";
                case "WlanSsid2":
                    var ssid2 = crawler.RawValue(ParaId, SubId);
                    float.TryParse(crawler.RawValue((ushort)(ParaId + 1), SubId), out float dBm2);
                    return ssid2 + ",Signalstärke: " + dBm2.ToString() + " dB";
                case "WlanSsid3":
                    var ssid3 = crawler.RawValue(ParaId, SubId);
                    float.TryParse(crawler.RawValue((ushort)(ParaId + 1), SubId), out float dBm3);
                    return ssid3 + ",Signalstärke: " + dBm3.ToString() + " dB";
                case "WlanSsid4":
                    var ssid4 = crawler.RawValue(ParaId, SubId);
                    float.TryParse(crawler.RawValue((ushort)(ParaId + 1), SubId), out float dBm4);
                    return ssid4 + ",Signalstärke: " + dBm4.ToString() + " dB";
                case "WlanSsid5":
                    var ssid5 = crawler.RawValue(ParaId, SubId);
                    float.TryParse(crawler.RawValue((ushort)(ParaId + 1), SubId), out float dBm5);
                    return ssid5 + ",Signalstärke: " + dBm5.ToString() + " dB";
                default:
                    return FallbackValue;
            }
        }

        /// <summary>
        /// Id of the enable flag read by both sensor helpers, always with this instance's SubId.
        /// </summary>
        public ushort EnabledParaId { get; set; }

        /// <summary>
        /// If the enable flag parses to 0 or fails to parse, the result is "-" without reading the
        /// type; combined types map to their base text, so CO2 and CO2_RF both give the CO2
        /// resource.
        /// </summary>
        private string CreateTypeValueStringDuoSensor(ParameterCrawler crawler, ushort SubId)
        {
            var raw = crawler.RawValue(EnabledParaId, this.SubId);
            var raw2 = crawler.RawValue(ParaId, this.SubId);

            ushort enabled = 0;
            ushort type = 0;

            ushort.TryParse(raw, out enabled);

            if (enabled > 0)
            {
                ushort.TryParse(raw2, out type);
                // Types outside the listed members fall through to the final "-".
                switch ((SensorTyp_e)type)
                {
                    case SensorTyp_e.SENSOR_TYP_CO2:
                    case SensorTyp_e.SENSOR_TYP_CO2_RF:
                        return App.Instance.TryFindResource("CO2") as string;
                    case SensorTyp_e.SENSOR_TYP_RF:
                        return App.Instance.TryFindResource("rF") as string;
                    case SensorTyp_e.SENSOR_TYP_VOC:
                    case SensorTyp_e.SENSOR_TYP_VOC_RF:
                        return App.Instance.TryFindResource("VOC") as string;
                    case SensorTyp_e.SENSOR_TYP_NONE:
                    case SensorTyp_e.SENSOR_TYP_DIGITAL:
                        return "-";
                }
            }
            return "-";
        }

        /// <summary>
        /// Like the duo helper, but only the three plain types get a text; combined types such as
        /// CO2_RF show "-".
        /// </summary>
        private string CreateTypeValueStringSensor(ParameterCrawler crawler, ushort SubId)
        {
            var raw = crawler.RawValue(EnabledParaId, this.SubId);
            var raw2 = crawler.RawValue(ParaId, this.SubId);

            ushort enabled = 0;
            ushort type = 0;

            ushort.TryParse(raw, out enabled);

            if (enabled > 0)
            {
                ushort.TryParse(raw2, out type);
                switch ((SensorTyp_e)type)
                {
                    case SensorTyp_e.SENSOR_TYP_CO2:
                        return App.Instance.TryFindResource("CO2") as string;
                    case SensorTyp_e.SENSOR_TYP_RF:
                        return App.Instance.TryFindResource("rF") as string;
                    case SensorTyp_e.SENSOR_TYP_VOC:
                        return App.Instance.TryFindResource("VOC") as string;
                }
            }
            return "-";
        }
    }
}
