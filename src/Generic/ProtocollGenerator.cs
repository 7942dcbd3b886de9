using System;
using System.Collections.Generic;
using System.IO;
using HERMES.Interface;
using KwlInbetriebnahme.Model;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace KwlInbetriebnahme.Generic
{
    /// <summary>
    /// Writes the commissioning protocol of the connected unit into a folder: a PDF listing the
    /// parameters, and the unit's dataset beside it.
    /// </summary>
    public class ProtocollGenerator
    {
        private const double Rand = 50;
        private const double Zeilenhoehe = 16;

        private readonly Device _device;
        private readonly string _folder;
        private readonly ParameterInbetriebnahmeAbschluss _abschluss;
        private readonly List<ParameterBase> _parameterList = new List<ParameterBase>();

        public ProtocollGenerator(Device device, string folder, ParameterInbetriebnahmeAbschluss abschluss)
        {
            _device = device;
            _folder = folder;
            _abschluss = abschluss;
        }

        /// <summary>
        /// Keeps the parameter for the protocol unless it is excluded from it.
        /// </summary>
        public void AddParameterListElement(ParameterBase para)
        {
            if (!para.ExcludedFromProtocoll)
            {
                _parameterList.Add(para);
            }
        }

        /// <summary>
        /// The PDF is headed with date, serial and notes, then one line "Name: Value" per kept
        /// parameter, on as many pages as needed. The dataset holds all values read fresh from the
        /// unit. Both file names start with the serial.
        /// </summary>
        public void CreateProtocollPdfAndDataset(KwlSerial serial)
        {
            var document = new PdfDocument();
            var titleFont = new XFont("Arial", 16, XFontStyle.Bold);
            var font = new XFont("Arial", 10);

            PdfPage page = document.AddPage();
            XGraphics gfx = XGraphics.FromPdfPage(page);
            double y = Rand;

            gfx.DrawString("Inbetriebnahmeprotokoll", titleFont, XBrushes.Black, Rand, y);
            y += 2 * Zeilenhoehe;

            var zeilen = new List<string>
            {
                "Datum: " + DateTime.Now.ToString("dd.MM.yyyy HH:mm"),
                "Seriennummer: " + serial,
                "Notizen: " + _abschluss.Notizen,
                ""
            };
            foreach (var para in _parameterList)
            {
                zeilen.Add(para.Name + ": " + para.Value);
            }

            foreach (var zeile in zeilen)
            {
                if (y > page.Height.Point - Rand)
                {
                    gfx.Dispose();
                    page = document.AddPage();
                    gfx = XGraphics.FromPdfPage(page);
                    y = Rand;
                }
                gfx.DrawString(zeile, font, XBrushes.Black, Rand, y);
                y += Zeilenhoehe;
            }
            gfx.Dispose();

            document.Save(Path.Combine(_folder, serial + "_Inbetriebnahmeprotokoll.pdf"));

            _device.ReadAllParameterValues(true);
            _device.WriteToFile(Path.Combine(_folder, serial + "_Datensatz.xml"));
        }
    }
}
