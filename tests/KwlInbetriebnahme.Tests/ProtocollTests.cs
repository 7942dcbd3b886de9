/*
 * Checks the commissioning report output. A generator is given a device and a parameter list, then
 * writes a PDF protocol and an XML dataset into a folder, with file names that start with the
 * serial. The first test builds its own temp folder, adds the parameters one by one before a
 * single create call, and reads both files back. The second test checks that the model's document
 * entry returns without throwing when its preconditions fail, first with no device and then with
 * one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using KwlInbetriebnahme.Model;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using Xunit;

namespace KwlInbetriebnahme.Tests
{
    public class ProtocollTests
    {
        /// <summary>
        /// Every state parameter built here shares ParaId 201 and raw value "1", which maps to its
        /// single state, so the two built below differ only in name and exclusion flag.
        /// </summary>
        private static ParameterMultiState Modus(string name, bool ausgeschlossen)
        {
            return new ParameterMultiState
            {
                Name = name, ParaId = 201, RawValue = "1", ExcludedFromProtocoll = ausgeschlossen,
                ParameterStates = new List<ParameterValueState> { new ParameterValueState { Key = "1", Value = "Automatik" } }
            };
        }

        /// <summary>
        /// The PDF holds its text as glyph numbers, so the kept lines are counted: one text
        /// operator for the title, three for date, serial and notes, and one per kept parameter.
        /// </summary>
        [Fact]
        public void CreateProtocollPdfAndDataset_SchreibtPdfUndDatensatz()
        {
            // A fresh GUID-named folder keeps runs apart, and the finally block deletes it
            // recursively even when an assertion fails.
            var ordner = Path.Combine(Path.GetTempPath(), "KwlProtokoll_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            var device = TestGeraet.Mit((200, new[] { "21" }), (201, new[] { "1" }), (4, new[] { "1" }));
            var liste = new List<ParameterBase>
            {
                new ParameterFloat { Name = "Temperatur", ParaId = 200, Format = "{0:0}", RawValue = "21" },
                Modus("Geheim", true),
                Modus("Modus", false)
            };
            try
            {
                var generator = new ProtocollGenerator(device, ordner, new ParameterInbetriebnahmeAbschluss());
                foreach (var para in liste)
                {
                    generator.AddParameterListElement(para);
                }
                generator.CreateProtocollPdfAndDataset(new KwlSerial("SN4711"));

                var pdfPfad = Path.Combine(ordner, "SN4711_Inbetriebnahmeprotokoll.pdf");
                Assert.Equal("%PDF", Encoding.ASCII.GetString(File.ReadAllBytes(pdfPfad), 0, 4));
                // Import mode gives access to each page's content streams, and their unfiltered
                // bytes are decoded as ASCII so the text-showing operators can be counted as plain
                // tokens.
                var inhalt = PdfReader.Open(pdfPfad, PdfDocumentOpenMode.Import).Pages.Cast<PdfPage>()
                    .SelectMany(seite => Enumerable.Range(0, seite.Contents.Elements.Count)
                        .Select(i => Encoding.ASCII.GetString(seite.Contents.Elements.GetDictionary(i).Stream.UnfilteredValue)));
                // The four fixed lines plus Temperatur and Modus make 6; Geheim is excluded, so a
                // count of 7 would mean the exclusion flag had no effect.
                Assert.Equal(4 + 2, inhalt.Sum(text => Regex.Matches(text, @"\bTj\b").Count));

                var datensatz = Device.ReadFromFile(Path.Combine(ordner, "SN4711_Datensatz.xml"));
                Assert.Equal("21", datensatz.Parameters[200].Values[0]);
                Assert.Equal("1", datensatz.Parameters[201].Values[0]);
                // Parameter 4 started as "1" on the device, yet the test expects "0" in the
                // dataset, so that value does not come straight from the device.
                Assert.Equal("0", datensatz.Parameters[4].Values[0]);
            }
            finally
            {
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// Past these checks the method opens a folder dialog, which throws without a display.
        /// </summary>
        [Fact]
        public void CreateInstallationDokument_OhneAbschlussOderGeraetTutNichts()
        {
            var model = new Model.Model();
            // A fresh model has no device yet, so even the closing parameter must return without
            // throwing.
            Assert.Null(Record.Exception(() => model.CreateInstallationDokument(new ParameterInbetriebnahmeAbschluss())));

            model.Initialize(new HERMESParaInterface(), TestGeraet.Mit((201, new[] { "1" })));
            // With a device attached, a parameter that is not the closing one and a null parameter
            // must both return before the folder dialog is reached.
            Assert.Null(Record.Exception(() => model.CreateInstallationDokument(Modus("Modus", false))));
            Assert.Null(Record.Exception(() => model.CreateInstallationDokument(null)));
        }
    }
}
