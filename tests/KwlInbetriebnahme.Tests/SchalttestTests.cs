/*
 * Exercises the switch test for single outputs, whose state lives in parameters 151, 152, 155, 156
 * and 157 of a test device. Each case builds a device from a pipe-separated value string, reads or
 * writes one output, and compares the five values again as such a string. The list of outputs is
 * shared state: an entry's IsEnabled marks that output as on. A write switches the output on when
 * its own entry is off and off when its own entry is on.
 */
using System.Collections.Generic;
using System.Linq;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using KwlInbetriebnahme.Model;
using Xunit;

namespace KwlInbetriebnahme.Tests
{
    public class SchalttestTests
    {
        /// <summary>
        /// The order matches the pipe-separated strings given to Geraet and returned by Stand.
        /// </summary>
        private static readonly ushort[] Ausgangsparameter = { 151, 152, 155, 156, 157 };

        /// <summary>
        /// Unit with parameter 150 and the values of 151, 152, 155, 156, 157 given as "a|b|c|d|e".
        /// </summary>
        private static Device Geraet(string werte)
        {
            var w = werte.Split('|');
            return TestGeraet.Mit((150, new[] { "0" }), (151, new[] { w[0] }), (152, new[] { w[1] }),
                (155, new[] { w[2] }), (156, new[] { w[3] }), (157, new[] { w[4] }));
        }

        private static string Stand(Device device)
        {
            return string.Join("|", Ausgangsparameter.Select(id => device.Parameters[id].RawValue()));
        }

        private static List<ParameterDependencyElement> Ausgaenge(params string[] aktiv)
        {
            // Unbekannt has no device values, so a write for it leaves all five values unchanged.
            return new[] { "VentZuluft", "VentAbluft", "PtcRegister", "Alarmkontakt", "Unbekannt" }
                .Select(id => new ParameterDependencyElement { Identifier = id, IsEnabled = aktiv.Contains(id) })
                .ToList();
        }

        private static string Aktive(ParameterSchalttest schalttest)
        {
            return string.Join(",", schalttest.ParameterDependency.Where(a => a.IsEnabled).Select(a => a.Identifier));
        }

        [Fact]
        public void Schalttest_LiestZustandUndSchaltetUm()
        {
            var device = Geraet("1|0|2|0|0");
            var zuluft = new ParameterSchalttest { Identifier = "VentZuluft", ParameterDependency = Ausgaenge() };
            var model = Programm.Verbinden(device, zuluft);
            Programm.WarteBis(() => zuluft.RawValue == "1");

            Assert.Equal("1", zuluft.RawValue);
            Assert.Equal("VentZuluft", Aktive(zuluft));

            // RawValue "1" means Zuluft is on, so this write switches it off and the device ends
            // with all five values at 0.
            model.WriteParameterToDevice(zuluft);
            Assert.Equal("0|0|0|0|0", Stand(device));

            // Once RawValue reads back as "0", the next write switches Zuluft on again, restoring
            // 151=1 and 155=2.
            Programm.WarteBis(() => zuluft.RawValue == "0");
            Assert.Equal("0", zuluft.RawValue);
            model.WriteParameterToDevice(zuluft);
            Assert.Equal("1|0|2|0|0", Stand(device));
        }

        /// <summary>
        /// Every entry is preset active, so the read has to clear all but the one the device shows.
        /// </summary>
        [Theory]
        [InlineData("0|1|2|0|0", "VentAbluft")]
        [InlineData("1|0|3|1|0", "PtcRegister")]
        [InlineData("0|0|0|0|1", "Alarmkontakt")]
        [InlineData("1|1|2|0|0", "")]
        public void Lesen_ErkenntAktivenAusgang(string werte, string aktiv)
        {
            var device = Geraet(werte);
            var ptc = new ParameterSchalttest
            {
                Identifier = "PtcRegister",
                ParameterDependency = Ausgaenge("VentZuluft", "VentAbluft", "PtcRegister", "Alarmkontakt", "Unbekannt")
            };

            // The read matches the device against each output's pattern. 151=0, 152=1, 155=2 is
            // VentAbluft; 151=1, 155=3, 156=1 is PtcRegister; 157=1 is Alarmkontakt. 1|1|2 matches
            // none of them, so every entry ends up inactive.
            ptc.ReadFromDevice(device, new ParameterCrawler(device));

            Assert.Equal(aktiv, Aktive(ptc));
            // RawValue reports only this parameter's own output, PtcRegister, whatever other entry
            // the read marked active.
            Assert.Equal(aktiv == "PtcRegister" ? "1" : "0", ptc.RawValue);
        }

        [Theory]
        [InlineData("VentAbluft", "0|1|2|9|9", "0|0|0|9|9")]
        [InlineData("PtcRegister", "1|9|3|1|9", "0|9|0|0|9")]
        [InlineData("Alarmkontakt", "9|9|9|9|1", "9|9|9|9|0")]
        [InlineData("Unbekannt", "9|9|9|9|9", "9|9|9|9|9")]
        public void Schreiben_SchreibtEinUndAusWerte(string ausgang, string ein, string aus)
        {
            // With no entry active the write switches the output on. A 9 marks a value the write
            // leaves alone; for example, PtcRegister sets 151=1, 155=3 and 156=1 and keeps 152 and
            // 157.
            var schalttest = new ParameterSchalttest { Identifier = ausgang, ParameterDependency = Ausgaenge() };
            var device = Geraet("9|9|9|9|9");
            schalttest.WriteToDevice(device);
            Assert.Equal(ein, Stand(device));

            // With its own entry active the same write switches off, writing 0 to exactly the
            // values it set when switching on.
            schalttest.ParameterDependency = Ausgaenge(ausgang);
            device = Geraet("9|9|9|9|9");
            schalttest.WriteToDevice(device);
            Assert.Equal(aus, Stand(device));
        }

        /// <summary>
        /// Alarmkontakt's own entry stays active; it reports active only once VentZuluft is off.
        /// </summary>
        [Fact]
        public void NurEinAusgangZurZeit()
        {
            var ausgaenge = Ausgaenge("VentZuluft", "Alarmkontakt");
            var alarm = new ParameterSchalttest { Identifier = "Alarmkontakt", ParameterDependency = ausgaenge };
            var ohneEintrag = new ParameterSchalttest { Identifier = "Fehlt", ParameterDependency = Ausgaenge() };

            // VentZuluft is active, so Alarmkontakt can neither report enabled nor switch,
            // although its own entry is active.
            Assert.False(alarm.IsEnabled);
            Assert.False(alarm.CanSwitchState());
            // An identifier that has no entry in the list reports disabled.
            Assert.False(ohneEintrag.IsEnabled);

            ausgaenge[0].IsEnabled = false;
            Assert.True(alarm.IsEnabled);
            Assert.True(alarm.CanSwitchState());
        }
    }
}
