/*
 * Checks how ParameterVisibilityDependency decides a rule, either from its Identifier or from its
 * ParameterOperation. Each test builds a rule and runs CheckDependency with a fresh
 * ParameterCrawler over a Device that the test prepares. It then reads the outcome from
 * GetDependencyInfo. Pruefe bundles the two calls in that order, because the result is read only
 * after the check has run. Operation builds rules that compare parameter 200 at sub-ID 1 with a
 * target value. The last test reuses one crawler across two checks.
 */
using System.Linq;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using Xunit;

namespace KwlInbetriebnahme.Tests
{
    public class DependencyTests
    {
        /// <summary>
        /// service and oem default to false. The mode identifiers such as ServiceMode and OemMode
        /// are judged against these two flags.
        /// </summary>
        private static bool Pruefe(ParameterVisibilityDependency regel, Device device, bool service = false, bool oem = false)
        {
            regel.CheckDependency(new ParameterCrawler(device), device, service, oem);
            return regel.GetDependencyInfo();
        }

        private static ParameterVisibilityDependency Operation(string anweisung, string wert)
        {
            return new ParameterVisibilityDependency
            {
                ParameterOperation = new ParameterVisibilityDependency.Operation { ParaId = 200, ParaSubId = 1, OperationInstruction = anweisung, Value = wert }
            };
        }

        /// <summary>
        /// Every row runs with service mode on and OEM mode off, so "ServiceMode" and "NotOemMode"
        /// are expected true. A leading underscore flips the result, e.g. "_TestFalse" gives true
        /// and "_ServiceMode" gives false. An unlisted identifier such as "Unbekannt", and the
        /// empty string, are expected true.
        /// </summary>
        [Theory]
        [InlineData("TestTrue", true)]
        [InlineData("TestFalse", false)]
        [InlineData("TestIdent", false)]
        [InlineData("_TestFalse", true)]
        [InlineData("ServiceMode", true)]
        [InlineData("_ServiceMode", false)]
        [InlineData("NotServiceMode", false)]
        [InlineData("OemMode", false)]
        [InlineData("NotOemMode", true)]
        [InlineData("Unbekannt", true)]
        [InlineData("_Unbekannt", false)]
        [InlineData("", true)]
        public void CheckDependency_ModusUndFesteKennungen(string kennung, bool erwartet)
        {
            Assert.Equal(erwartet, Pruefe(new ParameterVisibilityDependency { Identifier = kennung }, new Device(), service: true, oem: false));
        }

        /// <summary>
        /// belegung: "id=wert,wert;..." over a unit whose status parameters are all "0"; an empty
        /// value list removes the parameter.
        /// </summary>
        [Theory]
        [InlineData("IstFehlerAktiv", "300=1", true)]
        [InlineData("IstFehlerAktiv", "", false)]
        [InlineData("IstHinweiseAktiv", "521=17", false)]
        [InlineData("IstHinweiseAktiv", "521=33", true)]
        [InlineData("DuoFilterVerschmutzt", "2801=1", true)]
        [InlineData("DuoFilterVerschmutzt", "2804=1", true)]
        [InlineData("DuoFilterVerschmutzt", "2807=1", true)]
        [InlineData("DuoFilterVerschmutzt", "", false)]
        [InlineData("DuoFilterVerschmutzt", "2801=1;2807=", false)]
        [InlineData("IstDuoHinweiseAktiv", "1502=0,0,4", true)]
        [InlineData("IstDuoHinweiseAktiv", "1502=0,0,0", false)]
        [InlineData("IstHinweiseAktiv", "521=", false)]
        public void CheckDependency_GeraeteKennungen(string kennung, string belegung, bool erwartet)
        {
            // All six status parameters start at "0", so each row changes only the IDs named in
            // belegung. For example, "2801=1;2807=" sets 2801 to "1" and then removes 2807. The
            // expected false shows that a missing 2807 makes DuoFilterVerschmutzt false even
            // though 2801 is set.
            var device = TestGeraet.Mit((300, new[] { "0" }), (521, new[] { "0" }), (1502, new[] { "0" }),
                (2801, new[] { "0" }), (2804, new[] { "0" }), (2807, new[] { "0" }));
            foreach (var eintrag in belegung.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                var teile = eintrag.Split('=');
                var id = ushort.Parse(teile[0]);
                // Removing first means a row with an empty value list leaves the ID off the unit
                // entirely, instead of leaving it with an empty array.
                device.Parameters.Remove(id);
                if (teile[1].Length > 0)
                {
                    // Builds a throwaway one-parameter unit only to take its Parameter object for
                    // this ID, so the split values get the same shape as the other parameters.
                    device.Parameters[id] = TestGeraet.Mit((id, teile[1].Split(','))).Parameters[id];
                }
            }

            Assert.Equal(erwartet, Pruefe(new ParameterVisibilityDependency { Identifier = kennung }, device));
        }

        /// <summary>
        /// The value sits at sub-ID 1; sub-ID 0 holds "7". null leaves the parameter off the unit.
        /// </summary>
        [Theory]
        [InlineData("IsNotZero", "0x0A", null, true)]
        [InlineData("IsNotZero", "0.5", null, true)]
        [InlineData("IsNotZero", "0x00", null, false)]
        [InlineData("IsZero", "0", null, true)]
        [InlineData("IsZero", "3", null, false)]
        [InlineData("IsZero", "0x0A", null, false)]
        [InlineData("HasValue", "5", "5", true)]
        [InlineData("HasValue", "6", "5", false)]
        [InlineData("IsLower", "4", "5", true)]
        [InlineData("IsLower", "5", "5", false)]
        [InlineData("IsGreater", "6", "5", true)]
        [InlineData("IsGreater", "5", "5", false)]
        [InlineData("Unbekannt", "5", "5", false)]
        [InlineData("IsZero", null, "0", false)]
        public void Operation_Anweisungen(string anweisung, string geraetewert, string sollwert, bool erwartet)
        {
            // Rows with a null target use operations that look only at the unit's value. Hex text
            // such as "0x0A" and decimals such as "0.5" are expected to count as numbers. In the
            // last row the parameter is missing, so even IsZero is expected false.
            var device = geraetewert == null ? new Device() : TestGeraet.Mit((200, new[] { "7", geraetewert }));

            Assert.Equal(erwartet, Pruefe(Operation(anweisung, sollwert), device));
        }

        [Fact]
        public void Operation_RegelwertMitPunktAuchBeiKommaKultur()
        {
            // Keeps the current culture so the finally block can restore it for later tests on the
            // same thread.
            var kultur = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                // Under de-DE, 0.6f.ToString() gives "0,6" with a comma, while the rule's target
                // "0.5" uses a point. The expected true means each side is parsed with its own
                // separator.
                var device = TestGeraet.Mit((200, new[] { "7", 0.6f.ToString() }));

                Assert.True(Pruefe(Operation("IsGreater", "0.5"), device));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = kultur;
            }
        }

        [Fact]
        public void Operation_HatVorrangUndLiestUngepuffert()
        {
            var device = TestGeraet.Mit((200, new[] { "7", "6" }));
            var crawler = new ParameterCrawler(device);
            var regel = Operation("IsGreater", "5");
            // "TestFalse" alone would give false, so the true result shows that the operation
            // decides when both an operation and an identifier are set.
            regel.Identifier = "TestFalse";

            regel.CheckDependency(crawler, device, false, false);
            Assert.True(regel.GetDependencyInfo());

            // Reads sub-ID 1 through the crawler while it still holds "6". The second check must
            // then see the changed "4" and give false, so the operation must not reuse a value the
            // crawler read earlier.
            crawler.RawValue(200, 1);
            device.Parameters[200].Values[1] = "4";
            regel.CheckDependency(crawler, device, false, false);
            Assert.False(regel.GetDependencyInfo());
        }
    }
}
