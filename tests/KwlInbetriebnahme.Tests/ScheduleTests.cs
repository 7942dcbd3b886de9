/*
 * Tests the weekly time program stored in parameter 549 as 42 unsigned values that hold 168 bytes.
 * These cover 14 days, winter days 0..6 then summer days 7..13, each with four segments of start,
 * end and air level. Devices are filled with a counting byte pattern so every byte is distinct,
 * and new days use values above 168, so a write shows exactly which bytes changed. The tests cover
 * reading all days, writing selected days of one season, copying to target days, the graph built
 * from one day, and the mapping from selection lists to day masks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HERMES.Interface;
using KwlInbetriebnahme.Model;
using Xunit;

namespace KwlInbetriebnahme.Tests
{
    public class ScheduleTests
    {
        /// <summary>
        /// First byte of a segment in parameter 549; ziel counts days over both seasons (0..13).
        /// </summary>
        private static int Index(int ziel, int segment)
        {
            // Example: day 13, segment 3 gives (13*4+3)*3 = 165, so its three bytes sit at
            // 165..167, the last in the buffer.
            return (ziel * 4 + segment) * 3;
        }

        /// <summary>
        /// 168 distinct bytes, 1..168.
        /// </summary>
        private static byte[] Muster()
        {
            return Enumerable.Range(1, 168).Select(i => (byte)i).ToArray();
        }

        private static Device Geraet(byte[] bytes)
        {
            var werte = new uint[42];
            // BlockCopy packs four bytes into each uint in the platform's byte order, and the
            // reverse copy in Gelesen undoes it, so the byte layout survives the decimal strings
            // the device stores.
            Buffer.BlockCopy(bytes, 0, werte, 0, bytes.Length);
            return TestGeraet.Mit((549, werte.Select(w => w.ToString()).ToArray()));
        }

        private static byte[] Gelesen(Device device)
        {
            var werte = device.Parameters[549].ReadFromDevice<uint>();
            var bytes = new byte[werte.Length * 4];
            Buffer.BlockCopy(werte, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        private static ZeitprogrammTag NeuerTag()
        {
            var tag = new ZeitprogrammTag();
            for (int s = 0; s < 4; s++)
            {
                // Values 200..223 lie above the pattern's 1..168, so every written byte stands out
                // from untouched ones.
                tag.Segment[s].StartZeit = (byte)(200 + s);
                tag.Segment[s].EndZeit = (byte)(210 + s);
                tag.Segment[s].Luftstufe = (byte)(220 + s);
            }
            return tag;
        }

        /// <summary>
        /// The pattern with NeuerTag at the given days.
        /// </summary>
        private static byte[] Erwartet(params int[] ziele)
        {
            var bytes = Muster();
            foreach (int ziel in ziele)
            {
                for (int s = 0; s < 4; s++)
                {
                    int i = Index(ziel, s);
                    bytes[i] = (byte)(200 + s);
                    bytes[i + 1] = (byte)(210 + s);
                    bytes[i + 2] = (byte)(220 + s);
                }
            }
            return bytes;
        }

        /// <summary>
        /// Keys prefixed "~" are not selected.
        /// </summary>
        private static List<ParameterValueStateSelection> Auswahl(params string[] schluessel)
        {
            return schluessel
                .Select(k => new ParameterValueStateSelection { Key = k.TrimStart('~'), Selected = !k.StartsWith("~") })
                .ToList();
        }

        [Fact]
        public void Zeitprogramm_LiestUndSchreibtTage()
        {
            var device = Geraet(Muster());
            var winter = new ParameterScheduleEdit { Identifier = "Winter" };
            var model = Programm.Verbinden(device, winter);
            var daten = winter.ZeitprogrammDaten;
            // Summer day 6, segment 3, Luftstufe is the last byte of the buffer (index 167,
            // pattern value 168), and the wait is on that byte.
            Programm.WarteBis(() => daten.Jahreszeit[1].Tag[6].Segment[3].Luftstufe == 168);

            var bytes = Muster();
            for (int ziel = 0; ziel < 14; ziel++)
            {
                for (int s = 0; s < 4; s++)
                {
                    // ziel / 7 picks the season and ziel % 7 the day; for example, ziel 9 is
                    // season 1, day 2.
                    var segment = daten.Jahreszeit[ziel / 7].Tag[ziel % 7].Segment[s];
                    int i = Index(ziel, s);
                    Assert.Equal(new[] { bytes[i], bytes[i + 1], bytes[i + 2] },
                        new[] { segment.StartZeit, segment.EndZeit, segment.Luftstufe });
                }
            }

            winter.StoreZp = new ZeitprogrammEdit
            {
                AuswahlTage = new[] { false, true, false, true, false, false, false },
                Tag = NeuerTag()
            };
            // Winter maps selected days 1 and 3 onto positions 1 and 3, and every other byte must
            // keep its pattern value.
            model.WriteParameterToDevice(winter);
            Assert.Equal(Erwartet(1, 3), Gelesen(device));
        }

        [Fact]
        public void Schreiben_AndereJahreszeitAlsWinterSchreibtSommer()
        {
            var device = Geraet(Muster());
            var sommer = new ParameterScheduleEdit
            {
                Identifier = "Sommer",
                StoreZp = new ZeitprogrammEdit
                {
                    AuswahlTage = new[] { true, false, false, false, false, false, true },
                    Tag = NeuerTag()
                }
            };

            sommer.WriteToDevice(device);

            // For Sommer, the selected days 0 and 6 are shifted by 7 into the summer half, landing
            // at 7 and 13.
            Assert.Equal(Erwartet(7, 13), Gelesen(device));
        }

        /// <summary>
        /// The copy writes the target days of both seasons and ignores AuswahlTage.
        /// </summary>
        [Fact]
        public void Kopieren_SchreibtZieltageBeiderJahreszeiten()
        {
            var device = Geraet(Muster());
            var ziele = new bool[14];
            // The targets span both seasons: 2 is winter day 2, while 9 and 13 are summer days 2
            // and 6.
            ziele[2] = ziele[9] = ziele[13] = true;
            var kopie = new ParameterScheduleCopy
            {
                Identifier = "Winter",
                StoreZp = new ZeitprogrammEdit
                {
                    AuswahlTage = new[] { true, false, false, false, false, false, false },
                    AuswahlTargetTage = ziele,
                    Tag = NeuerTag()
                }
            };

            kopie.WriteToDevice(device);

            Assert.Equal(Erwartet(2, 9, 13), Gelesen(device));
        }

        [Theory]
        [InlineData(2, 2, ZpDisplayStyle.ZpDisplayStyleNormal)]
        [InlineData(5, 3, ZpDisplayStyle.ZpDisplayStyleZone1)]
        [InlineData(6, 3, ZpDisplayStyle.ZpDisplayStyleZone2)]
        [InlineData(7, 3, ZpDisplayStyle.ZpDisplayStyleZoneSensor)]
        public void Grafik_ZeichnetSegmenteImViertelstundenraster(int luftstufe, int hoehe, ZpDisplayStyle stil)
        {
            var tag = new ZeitprogrammTag();
            for (int s = 0; s < 4; s++)
            {
                // Times count quarter hours, so segment 1 runs from 28 to 44 and is drawn from
                // minute 420 to minute 660.
                tag.Segment[s].StartZeit = (byte)(24 * s + 4);
                tag.Segment[s].EndZeit = (byte)(24 * s + 20);
                tag.Segment[s].Luftstufe = (byte)luftstufe;
            }
            var zp = new ParameterScheduleEdit();

            zp.CreateGraphDataFromSchedule(tag);

            var daten = new[] { zp.ZpGraphDataSeg1, zp.ZpGraphDataSeg2, zp.ZpGraphDataSeg3, zp.ZpGraphDataSeg4 };
            var stile = new[] { zp.ZpGraphDataSeg1Style, zp.ZpGraphDataSeg2Style, zp.ZpGraphDataSeg3Style, zp.ZpGraphDataSeg4Style };
            for (int s = 0; s < 4; s++)
            {
                int start = (24 * s + 4) * 15;
                int ende = (24 * s + 20) * 15;
                // Each segment is a four-point rectangle: up at the start, across at its height,
                // and down at the end. Level 2 keeps height 2, while 5, 6 and 7 are all drawn at
                // height 3 and told apart only by style.
                Assert.Equal(new[] { 0, hoehe, hoehe, 0 }, daten[s].Select(p => p.DependentValue));
                Assert.Equal(new[] { start, start, ende, ende }, daten[s].Select(p => p.IndependentValue));
                Assert.Equal(stil, stile[s]);
            }
        }

        [Fact]
        public void Auswahl_ErgibtTagesmaskenUndAktuellenTag()
        {
            // "~0" leaves day 0 unselected, while 7 and -1 fall outside 0..6 and set nothing.
            var zp = new ParameterScheduleEdit { Identifier = "Winter", ParameterStatesSelection = Auswahl("~0", "1", "6", "7", "-1") };
            // Targets allow 0..13, so 14 is dropped and "~7" stays false.
            var kopie = new ParameterScheduleCopy { ParameterTargetSelection = Auswahl("0", "~7", "13", "14") };

            Assert.Equal(new[] { false, true, false, false, false, false, true }, zp.AuswahlTageBoolean);
            var ziele = new bool[14];
            ziele[0] = ziele[13] = true;
            Assert.Equal(ziele, kopie.AuswahlZielTageBoolean);

            // The current day is the very object for day 1, a selected day, in the season the
            // Identifier names: Jahreszeit 0 for Winter and 1 for Sommer.
            Assert.Same(zp.ZeitprogrammDaten.Jahreszeit[0].Tag[1], zp.ZeitprogrammAktuellerTag);
            zp.Identifier = "Sommer";
            Assert.Same(zp.ZeitprogrammDaten.Jahreszeit[1].Tag[1], zp.ZeitprogrammAktuellerTag);
        }
    }
}
