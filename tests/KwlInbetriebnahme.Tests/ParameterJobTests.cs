/*
 * Checks how the special parameter kinds turn their state into writes on a unit. These are EnOcean
 * learning and device edits, WLAN SSID choice, date, time and IP, virtual multi-states and the
 * operating mode. Input validation of ParameterFloat is checked as well. Most tests build a Device
 * whose parameters start at a marker such as "9", so a value still "9" means the write left it
 * alone. They write either directly through WriteToDevice or through Model.WriteParameterToDevice
 * on a model from Programm.Verbinden, then compare the raw values read back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using KwlInbetriebnahme.Model;
using KwlInbetriebnahme.Steuerelemente.Picker;
using Xunit;

namespace KwlInbetriebnahme.Tests
{
    public class ParameterJobTests
    {
        /// <summary>
        /// Unit whose given parameters each hold "9" at every one of their sub-IDs.
        /// </summary>
        private static Device Geraet(int subIds, params ushort[] ids)
        {
            // Gives each ID subIds copies of "9".
            return TestGeraet.Mit(ids.Select(id => (id, Enumerable.Repeat("9", subIds).ToArray())).ToArray());
        }

        private static string Stand(Device device, params ushort[] ids)
        {
            // Joins each parameter's RawValue with "|", so one string compares several parameters
            // in the order of ids.
            return string.Join("|", ids.Select(id => device.Parameters[id].RawValue()));
        }

        [Fact]
        public void EnOcean_SchaltetLernmodusUm()
        {
            var device = Geraet(1, 10);
            var model = Programm.Verbinden(device);
            var anlernen = new ParameterEnOceanAnlernmodus { ParameterCommand = "SwitchLearnMode", EnOceanLearnModeParaId = 10 };

            // While IsLearnmodeActive is false, the command is expected to write "1" to switch
            // learn mode on. Once it is marked active, the same command writes "0".
            model.WriteParameterToDevice(anlernen);
            Assert.Equal("1", device.Parameters[10].RawValue());

            anlernen.IsLearnmodeActive = true;
            model.WriteParameterToDevice(anlernen);
            Assert.Equal("0", device.Parameters[10].RawValue());
        }

        /// <summary>
        /// Parameters 10..16: learn mode, ID, RORG, FUNC, TYPE, room, acknowledge.
        /// </summary>
        [Theory]
        [InlineData("DropLastReceivedData", "1|0|0|0|0|0|9")]
        [InlineData("SaveDeviceData", "9|9|9|9|9|9|1")]
        [InlineData("SubmitEEpData", "9|9|165|2|5|9|9")]
        [InlineData("SubmitSensorName", "9|9|9|9|9|3|9")]
        [InlineData(null, "9|9|9|9|9|9|9")]
        public void EnOcean_AnlernBefehle(string befehl, string erwartet)
        {
            var device = Geraet(1, 10, 11, 12, 13, 14, 15, 16);
            // 0xA5 is 165, so SubmitEEpData writes RORG 165, FUNC 2 and TYPE 5 to 12 to 14.
            // DropLastReceivedData writes "1" to 10 and "0" to 11 to 15. SubmitSensorName writes
            // key "3" to room parameter 15, and SaveDeviceData writes "1" to the acknowledge
            // parameter 16. A null command changes nothing.
            var anlernen = new ParameterEnOceanAnlernmodus
            {
                ParameterCommand = befehl,
                EnOceanLearnModeParaId = 10, EnOceanTechID = 11, EnOceanTeachRorg = 12, EnOceanTeachFunc = 13,
                EnOceanTeachType = 14, EnOceanTeachRoom = 15, EnOceanTeachInAck = 16,
                SelectedEEpRORG = 0xA5, SelectedEEpFUNC = 2, SelectedEEpTYP = 5,
                SelectedSensorValue = new ParameterValueState { Key = "3" }
            };

            anlernen.WriteToDevice(device);

            Assert.Equal(erwartet, Stand(device, 10, 11, 12, 13, 14, 15, 16));
        }

        [Fact]
        public void EnOcean_GeraetUmbenennenUndLoeschen()
        {
            var device = Geraet(3, 20, 21);
            var geraet = new ParameterEnOceanDeviceEdit
            {
                SubId = 2, EnOceanTeachOutDevice = 20, EnOceanDeviceSensorNameParaId = 21,
                SelectedSensorValue = new ParameterValueState { Key = "4" }, ParameterCommand = "SubmitSensorName"
            };

            // SubId 2 picks the slot, so the name key "4" lands only at index 2 of parameter 21.
            // Deleting is expected to write "3" at index 0 of parameter 20 and leave its other
            // sub-IDs alone.
            geraet.WriteToDevice(device);
            Assert.Equal(new[] { "9", "9", "4" }, device.Parameters[21].Values);
            Assert.Equal(new[] { "9", "9", "9" }, device.Parameters[20].Values);

            geraet.ParameterCommand = "DeleteDevice";
            geraet.WriteToDevice(device);
            Assert.Equal(new[] { "3", "9", "9" }, device.Parameters[20].Values);
        }

        [Fact]
        public void Wlan_UebernimmtGewaehlteSsid()
        {
            var device = Geraet(1, 30);
            var model = Programm.Verbinden(device);
            var wlan = new ParameterWlanSsidSelect { SSIdString = "MeinNetz", SelectedSSidParaId = 30, SubId = 2 };

            // Without a ParameterCommand, the write is expected to leave parameter 30 unchanged.
            model.WriteParameterToDevice(wlan);
            Assert.Equal(new[] { "9" }, device.Parameters[30].Values);

            wlan.ParameterCommand = "UseSelectedSSid";
            model.WriteParameterToDevice(wlan);
            // The SSID text replaces the single value of parameter 30, although SubId is 2.
            Assert.Equal(new[] { "MeinNetz" }, device.Parameters[30].Values);
        }

        [Fact]
        public void DatumZeitIp_SchreibenIhreSubIds()
        {
            // Parameter 92 has six sub-IDs and 93 has four, all "-", so untouched positions stay
            // visible. The date and time parameters set no ParaId yet are expected to write to 92.
            var device = TestGeraet.Mit((92, Enumerable.Repeat("-", 6).ToArray()), (93, Enumerable.Repeat("-", 4).ToArray()));
            var model = Programm.Verbinden(device);

            model.WriteParameterToDevice(new ParameterDate { SelectedDate = new DateTime(2020, 3, 7) });
            Assert.Equal(new[] { "2020", "3", "7", "-", "-", "-" }, device.Parameters[92].Values);

            model.WriteParameterToDevice(new ParameterTime { SelectedTime = new TimeSpan(9, 5, 30) });
            // The time fills sub-IDs 3 to 5 with hour, minute and "0"; the 30 seconds are expected
            // to be dropped. The date in 0 to 2 stays.
            Assert.Equal(new[] { "2020", "3", "7", "9", "5", "0" }, device.Parameters[92].Values);

            // The fourth octet 300 is expected to become 44, which is 300 modulo 256.
            model.WriteParameterToDevice(new ParameterIpAdr { ParaId = 93, SelectedIp = new KwlIpAdr(192, 168, 1, 300) });
            Assert.Equal(new[] { "192", "168", "1", "44" }, device.Parameters[93].Values);
        }

        [Theory]
        [InlineData("Datum", "7|3|2020", "07.03.2020")]
        [InlineData("Zeit", "9|5", "09:05")]
        [InlineData("Ip", "192|168|1|100", "192.168.001.100")]
        public void DatumZeitIp_ZeigenRawValueFormatiert(string art, string rawValue, string erwartet)
        {
            // RawValue joins sub-values with "|", with the date as day|month|year. Value is
            // expected to pad day, month and hour to two digits and each IP octet to three.
            ParameterBase parameter = art == "Datum" ? new ParameterDate()
                : art == "Zeit" ? (ParameterBase)new ParameterTime() : new ParameterIpAdr();
            parameter.RawValue = rawValue;

            Assert.Equal(erwartet, parameter.Value);
        }

        /// <summary>
        /// Reads back 0xE1, 0xE5, 0x1F9, 0x1FE and sub-ID 1 of the parameter's own 0x300.
        /// </summary>
        private static string Luftstufe(string identifier, string rawValue, bool ueberModel = false)
        {
            // Each parameter has two sub-IDs. 0x300 is the virtual parameter's own ID, and its
            // sub-ID 1 is reported last.
            var device = Geraet(2, 0xE1, 0xE5, 0x1F9, 0x1FE, 0x300);
            var parameter = new ParameterVirtualMultiState { Identifier = identifier, ParaId = 0x300, SubId = 1, RawValue = rawValue };
            if (ueberModel)
            {
                Programm.Verbinden(device).WriteParameterToDevice(parameter);
            }
            else
            {
                parameter.WriteToDevice(device);
            }
            return Stand(device, 0xE1, 0xE5, 0x1F9, 0x1FE) + "|" + device.Parameters[0x300].Values[1];
        }

        [Fact]
        public void VirtuellerZustand_SchreibtLuftstufe()
        {
            // Through the model, HomeLuftstufe 3 is expected to write 3 to 0xE1 and 0 to 0xE5.
            Assert.Equal("3|0|9|9|9", Luftstufe("HomeLuftstufe", "3", true));
        }

        [Theory]
        [InlineData("HomeLuftstufe", "5", "9|1|9|9|9")]
        [InlineData("HomeLuftstufe", "6", "9|9|9|9|9")]
        [InlineData("DuoHomeLuftstufe", "2", "9|9|0|0|2")]
        [InlineData("DuoHomeLuftstufe", "5", "9|9|1|0|9")]
        [InlineData("DuoHomeLuftstufe", "6", "9|9|0|1|9")]
        [InlineData("DuoCfgSensor2JaNein", "1", "9|9|9|9|2")]
        [InlineData("DuoCfgSensor2JaNein", "0", "9|9|9|9|0")]
        [InlineData("FilterGeraet", "1", "9|9|9|9|1")]
        [InlineData("WebserverReset", "1", "9|9|9|9|1")]
        public void VirtuellerZustand_SchreibtJeKennung(string identifier, string rawValue, string erwartet)
        {
            // HomeLuftstufe 5 writes 1 to 0xE5, and 6 writes nothing. DuoHomeLuftstufe 2 writes 0
            // to 0x1F9 and 0x1FE and keeps 2 at its own ID, while 5 and 6 set one of the two to 1
            // and the other to 0. DuoCfgSensor2JaNein maps 1 to 2 and 0 to 0. FilterGeraet and
            // WebserverReset store their raw value unchanged.
            Assert.Equal(erwartet, Luftstufe(identifier, rawValue));
        }

        /// <summary>
        /// Reads back 0xE5 and 0x20A.
        /// </summary>
        [Theory]
        [InlineData("0", "4", "9|9")]
        [InlineData("0", "5", "9|9")]
        [InlineData("0", "3", "0|3")]
        [InlineData("1", "5", "0|5")]
        public void Betriebsart_EcoModiNurBeiJahreszeitEins(string jahreszeit, string modus, string erwartet)
        {
            // 0x20B holds the season. Modes 4 and 5 are expected to write only when it is "1".
            // Mode 3 writes 0 to 0xE5 and the mode to 0x20A even at season "0".
            var device = Geraet(1, 0xE5, 0x20A);
            device.Parameters[0x20B] = new Parameter { ParameterID = 0x20B, Values = new[] { jahreszeit } };
            var betriebsart = new ParameterVirtualMultiStateBetriebsart { Identifier = "HomeBetriebsart", RawValue = modus };

            betriebsart.WriteToDevice(device);

            Assert.Equal(erwartet, Stand(device, 0xE5, 0x20A));
        }

        [Fact]
        public void Float_EingabeImBereichWirdUebernommen()
        {
            // IsOkButtonEnabled starts false, so the true result shows that valid input turned it
            // on. The input 30, equal to MaxValue, is accepted and copied into RawValue.
            var wert = new ParameterFloat { MinValue = 10, MaxValue = 30, RawValue = "20", IsOkButtonEnabled = false, InputValue = "30" };

            Assert.Null(((IDataErrorInfo)wert)["InputValue"]);
            Assert.True(wert.IsOkButtonEnabled);
            Assert.Equal("30", wert.RawValue);
        }

        /// <summary>
        /// Opening the editor shows the value in the input field, which is validated at once.
        /// </summary>
        [Theory]
        [InlineData(false, 21.5f)]
        [InlineData(false, 70000f)]
        [InlineData(true, -40000f)]
        public void Float_EingabefeldBehaeltDenWert(bool mitGrenzenVomGeraet, float wert)
        {
            // Limits of ±100000 cover every row, so each value must pass validation. RawValue must
            // keep the current-culture text that was set.
            var parameter = mitGrenzenVomGeraet ? new ParameterFloatWithMinMaxDependency() : new ParameterFloat();
            parameter.MinValue = -100000;
            parameter.MaxValue = 100000;
            parameter.Format = "{0:0.0}";
            parameter.IsElementEnabledStyle = true;
            parameter.RawValue = wert.ToString();

            Assert.Equal(string.Format("{0:0.0}", wert), parameter.Value);
            Assert.Null(((IDataErrorInfo)parameter)["InputValue"]);
            Assert.Equal(wert.ToString(), parameter.RawValue);
        }

        [Theory]
        [InlineData("abc")]
        [InlineData("9")]
        [InlineData("31")]
        public void Float_UngueltigeEingabeMeldetFehler(string eingabe)
        {
            // "abc" is not a number, 9 is below MinValue 10, and 31 is above MaxValue 30. Each is
            // expected to report an error, disable OK and keep the earlier RawValue "20".
            var wert = new ParameterFloat { MinValue = 10, MaxValue = 30, RawValue = "20", InputValue = eingabe };

            Assert.NotNull(((IDataErrorInfo)wert)["InputValue"]);
            Assert.False(wert.IsOkButtonEnabled);
            Assert.Equal("20", wert.RawValue);
        }
    }

    /// <summary>
    /// Joins parameters to a polling model over the unit, as the program does.
    /// </summary>
    internal static class Programm
    {
        /// <summary>
        /// Gives each passed parameter empty visibility, enabled and style dependency lists before
        /// adding it, then initializes polling over the unit. The callers here pass no parameters
        /// and use the model only to write.
        /// </summary>
        public static Model.Model Verbinden(Device device, params ParameterBase[] parameter)
        {
            var model = new Model.Model();
            foreach (var p in parameter)
            {
                p.VisibilityDependency = new List<ParameterVisibilityDependency>();
                p.EnabledDependency = new List<ParameterVisibilityDependency>();
                p.EnabledStyleDependency = new List<ParameterVisibilityDependency>();
                model.CompleteParameterList.Add(p);
            }
            model.Initialize(new HERMESParaInterface(), device);
            return model;
        }

        public static void WarteBis(Func<bool> bedingung)
        {
            var uhr = Stopwatch.StartNew();
            // Checks every 20 ms for up to 5000 ms and returns silently on timeout, leaving the
            // caller's assertions to fail.
            while (!bedingung() && uhr.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
            }
        }
    }
}
