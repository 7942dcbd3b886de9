/*
 * Exercises Model.Model in four areas. It loads parameter definitions from a folder of XML files
 * and from an AES-encrypted zip. It writes single parameters and mode codes to a connected unit,
 * and stores settings through parameter 4. It also uploads factory settings into slot parameters.
 * Writes need Initialize with a HERMESParaInterface and a Device first; a model that was never
 * initialized is expected to ignore them without throwing. NeuerOrdner records each temporary
 * folder in _ordner, and Dispose deletes them, since xUnit creates and disposes a fresh instance
 * for every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using KwlInbetriebnahme.Generic.KwlDataset;
using KwlInbetriebnahme.Model;
using Xunit;

namespace KwlInbetriebnahme.Tests
{
    public class ModelTests : IDisposable
    {
        /// <summary>
        /// Folders created by NeuerOrdner in this test instance, waiting for removal in Dispose.
        /// </summary>
        private readonly List<string> _ordner = new List<string>();

        public void Dispose()
        {
            // The recursive delete also removes the XML and .kwl files the test wrote into the
            // folder.
            _ordner.ForEach(o => Directory.Delete(o, true));
        }

        /// <summary>
        /// Every parameter built here uses ParaId 200 and is enabled only in service mode. The
        /// given identifiers become its visibility rules, which is what the loaders gather into
        /// VisibilityDependencyList.
        /// </summary>
        private static ParameterFloat Float(string name, params string[] identifier)
        {
            return new ParameterFloat
            {
                Name = name, ParaId = 200, Format = "{0:0}",
                VisibilityDependency = identifier.Select(i => new ParameterVisibilityDependency { Identifier = i }).ToList(),
                EnabledDependency = new List<ParameterVisibilityDependency> { new ParameterVisibilityDependency { Identifier = "ServiceMode" } },
                EnabledStyleDependency = new List<ParameterVisibilityDependency>()
            };
        }

        private static Model.Model ModelMit(params ParameterBase[] parameter)
        {
            var model = new Model.Model();
            foreach (var para in parameter)
            {
                model.CompleteParameterList.Add(para);
            }
            return model;
        }

        private string NeuerOrdner()
        {
            // The "N" format gives 32 hex digits without hyphens, so parallel tests get distinct
            // folder names.
            var ordner = Path.Combine(Path.GetTempPath(), "KwlTest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            _ordner.Add(ordner);
            return ordner;
        }

        [Fact]
        public void ReadFromDir_FuegtDateienUndAbhaengigkeitenZusammen()
        {
            var ordner = NeuerOrdner();
            // a.xml carries the identifiers ServiceMode and OemMode; b.xml carries _ServiceMode
            // and OemMode again.
            ModelMit(Float("Temperatur", "ServiceMode", "OemMode"), Float("Feuchte")).WriteToFile(Path.Combine(ordner, "a.xml"));
            ModelMit(Float("Druck", "_ServiceMode", "OemMode")).WriteToFile(Path.Combine(ordner, "b.xml"));

            var model = Model.Model.ReadFromDir(ordner);

            Assert.Equal(new[] { "Druck", "Feuchte", "Temperatur" }, model.CompleteParameterList.Select(p => p.Name).OrderBy(n => n));
            Assert.IsType<ParameterFloat>(model.CompleteParameterList[0]);
            // Only three identifiers are expected, so OemMode, which is used in both files, must
            // be listed once. Ordinal sorting puts "_ServiceMode" last because '_' (0x5F) comes
            // after 'O' and 'S'.
            Assert.Equal(new[] { "OemMode", "ServiceMode", "_ServiceMode" },
                model.VisibilityDependencyList.Select(d => d.Identifier).OrderBy(n => n, StringComparer.Ordinal));
            // A missing folder is expected to throw instead of yielding an empty model.
            Assert.Throws<DirectoryNotFoundException>(() => Model.Model.ReadFromDir(Path.Combine(ordner, "fehlt")));
        }

        [Fact]
        public void ReadFromFile_EntschluesseltZipMitEinemModelJeEintrag()
        {
            var pfad = Path.Combine(NeuerOrdner(), "definition.kwl");
            var zip = new MemoryStream();
            // leaveOpen is true so the MemoryStream survives disposal of the archive, which
            // finishes the zip on dispose. Its position is reset to 0 before copying.
            using (var archiv = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                var modelle = new[] { ModelMit(Float("Temperatur", "ServiceMode"), Float("Feuchte")), ModelMit(Float("Druck", "ServiceMode", "OemMode")) };
                for (int i = 0; i < modelle.Length; i++)
                {
                    using (var eintrag = new StreamWriter(archiv.CreateEntry("teil" + i + ".xml").Open(), Encoding.ASCII))
                    {
                        new XmlSerializer(typeof(Model.Model)).Serialize(eintrag, modelle[i]);
                    }
                }
            }
            using (var aes = Aes.Create())
            using (var datei = new FileStream(pfad, FileMode.Create))
            using (var crypto = new CryptoStream(datei, aes.CreateEncryptor(Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF"), Encoding.ASCII.GetBytes("IV_PLACEHOLDER_0")), CryptoStreamMode.Write))
            {
                zip.Position = 0;
                // Disposing the CryptoStream writes the final padded block. The file is complete
                // only after this using block ends.
                zip.CopyTo(crypto);
            }

            var model = Model.Model.ReadFromFile(pfad);

            // Unlike the folder test, the order is compared without sorting: entries merge in
            // archive order. ServiceMode, used by two parameters, appears once.
            Assert.Equal(new[] { "Temperatur", "Feuchte", "Druck" }, model.CompleteParameterList.Select(p => p.Name));
            Assert.Equal(new[] { "ServiceMode", "OemMode" }, model.VisibilityDependencyList.Select(d => d.Identifier));
        }

        [Fact]
        public void ReadFromFile_DefekteDateiGibtLeeresModel()
        {
            var pfad = Path.Combine(NeuerOrdner(), "kaputt.kwl");
            // Seed 7 gives the same 1000 bytes every run. A file that cannot be decrypted or
            // unzipped is expected to yield an empty model rather than an exception.
            var bytes = new byte[1000];
            new Random(7).NextBytes(bytes);
            File.WriteAllBytes(pfad, bytes);

            Assert.Empty(Model.Model.ReadFromFile(pfad).CompleteParameterList);
        }

        [Fact]
        public void WriteParameterToDevice_SchreibtRawValueUndUebernimmtModi()
        {
            var device = TestGeraet.Mit((300, new[] { "0", "0" }));
            var code = new ParameterCodeInput { IsServiceModeEnabled = true, IsOemModeEnabled = false };
            var ohneGeraet = new Model.Model();
            // The model was never initialized, so the mode code is expected to leave IsService
            // false.
            ohneGeraet.WriteParameterToDevice(code);
            Assert.False(ohneGeraet.IsService);

            var model = new Model.Model();
            model.Initialize(new HERMESParaInterface(), device);
            // Only sub-ID 1 of parameter 300 takes the raw value; sub-ID 0 keeps "0".
            model.WriteParameterToDevice(new ParameterMultiState { ParaId = 300, SubId = 1, RawValue = "2" });
            Assert.Equal(new[] { "0", "2" }, device.Parameters[300].Values);

            model.WriteParameterToDevice(code);
            Assert.True(model.IsService);
            Assert.False(model.IsOem);
            // A second code replaces both flags, so service mode turns off as OEM mode turns on.
            model.WriteParameterToDevice(new ParameterCodeInput { IsServiceModeEnabled = false, IsOemModeEnabled = true });
            Assert.False(model.IsService);
            Assert.True(model.IsOem);
        }

        [Fact]
        public void StoreParameter_SchreibtBefehlInParameter4()
        {
            var device = TestGeraet.Mit((4, new[] { "0" }));
            // Must not throw on a model without a unit.
            new Model.Model().StoreParameterToFlash();
            var model = new Model.Model();
            model.Initialize(new HERMESParaInterface(), device);

            // Flash storage writes command "1" and NVRAM storage writes "2", both into sub-ID 0 of
            // parameter 4.
            model.StoreParameterToFlash();
            Assert.Equal("1", device.Parameters[4].Values[0]);
            model.StoreParameterToNVRam();
            Assert.Equal("2", device.Parameters[4].Values[0]);
        }

        private static Device WerkseinstellungsGeraet(string slots)
        {
            // 2000 to 2002 start at "9", so any write to them shows. 2004 holds the slot count, 4
            // takes commands, 94 holds the serial number and 28 starts at "0".
            return TestGeraet.Mit((2000, new[] { "9" }), (2001, new[] { "9" }), (2002, new[] { "9" }), (2003, new[] { "0" }),
                (2004, new[] { slots }), (4, new[] { "0" }), (94, new[] { "alt" }), (28, new[] { "0" }));
        }

        private static ExportDataStructure Werkseinstellungen()
        {
            // Two factory values: 5 for parameter 100 sub-ID 1, and 7 for parameter 200 sub-ID 0.
            return new ExportDataStructure
            {
                ParameterData = new List<ExportDataElement>
                {
                    new ExportDataElement { ParameterId = 100, ParameterSubId = 1, Werkseinstellungen = 5 },
                    new ExportDataElement { ParameterId = 200, ParameterSubId = 0, Werkseinstellungen = 7 }
                }
            };
        }

        private static Model.Model Verbunden(Device device, HERMESParaInterface schnittstelle, List<FactorySettingsUpdateState> schritte, ManualResetEventSlim verloren)
        {
            var model = new Model.Model();
            schnittstelle.Devices.Add(device);
            // The progress sender is cast to FactorySettingsUpdateProgress to record each State,
            // so the test can check the final step.
            model.OnFactoryDatasetUploadProgressChange = (s, e) => schritte.Add(((FactorySettingsUpdateProgress)s).State);
            model.OnDeviceConnectionLost = (s, e) => verloren.Set();
            // The unit joins the interface's device list before Initialize. The upload test
            // expects that list to be empty afterwards.
            model.Initialize(schnittstelle, device);
            return model;
        }

        /// <summary>
        /// Takes about 7 s: the sequence waits 2 s per command by design.
        /// </summary>
        [Fact]
        public void UploadFactorySettings_SchreibtSlotsUndTrenntGeraete()
        {
            var device = WerkseinstellungsGeraet("4");
            var weiteres = TestGeraet.Mit((28, new[] { "0" }));
            var schnittstelle = new HERMESParaInterface();
            var schritte = new List<FactorySettingsUpdateState>();
            var verloren = new ManualResetEventSlim();
            var model = Verbunden(device, schnittstelle, schritte, verloren);
            schnittstelle.Devices.Add(weiteres);

            Assert.True(model.UploadFactorySettings(Werkseinstellungen(), "SN4711"));

            // With 4 slots from parameter 2004, 2000 takes the parameter IDs, 2001 the sub-IDs and
            // 2002 the values, each padded with "0" up to the slot count. Both units, including
            // one added after Initialize, get the same value in 28.
            Assert.Equal(new[] { "100", "200", "0", "0" }, device.Parameters[2000].Values);
            Assert.Equal(new[] { "1", "0", "0", "0" }, device.Parameters[2001].Values);
            Assert.Equal(new[] { "5", "7", "0", "0" }, device.Parameters[2002].Values);
            Assert.Equal("0", device.Parameters[2003].Values[0]);
            Assert.Equal("SN4711", device.Parameters[94].Values[0]);
            Assert.Equal("336742804", device.Parameters[28].Values[0]);
            Assert.Equal("336742804", weiteres.Parameters[28].Values[0]);
            Assert.Empty(schnittstelle.Devices);
            Assert.Equal(FactorySettingsUpdateState.RESTARTING_DEVICE, schritte.Last());
            // The connection-lost callback is expected within 2 s after the upload returns.
            Assert.True(verloren.Wait(2000));
        }

        [Theory]
        [InlineData("1", 0)]
        [InlineData("4", 94)]
        public void UploadFactorySettings_ZuWenigSlotsOderFehlenderParameterSchreibtNichts(string slots, int fehlt)
        {
            // Row "1" gives fewer slots than the two factory values. Row 94 removes the serial
            // parameter. Row 0 removes nothing, because the unit has no parameter 0. Each row is
            // expected to fail before any write: 2000, 4 and 28 keep their values, and the unit
            // stays registered.
            var device = WerkseinstellungsGeraet(slots);
            device.Parameters.Remove((ushort)fehlt);
            var schnittstelle = new HERMESParaInterface();
            var model = Verbunden(device, schnittstelle, new List<FactorySettingsUpdateState>(), new ManualResetEventSlim());

            Assert.False(model.UploadFactorySettings(Werkseinstellungen(), "SN4711"));

            Assert.Equal(new[] { "9" }, device.Parameters[2000].Values);
            Assert.Equal("0", device.Parameters[4].Values[0]);
            Assert.Equal("0", device.Parameters[28].Values[0]);
            Assert.Single(schnittstelle.Devices);
        }
    }
}
