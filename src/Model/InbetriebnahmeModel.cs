/*
 * Holds the commissioning parameter list for one connected device and keeps it in step with that
 * device. Initialize attaches a device and starts a one-shot timer. Its handler re-reads every
 * parameter, re-evaluates the parameter's visibility, enabled and enabled-style dependencies, then
 * rearms itself. The IsService and IsOem flags, set through WriteParameterToDevice, feed into
 * those dependency checks. UploadFactorySettings pushes a factory dataset through a fixed
 * write-and-poll sequence, drops the devices and clears Device, so the next timer tick raises
 * OnDeviceConnectionLost. Parameter lists are saved as XML and loaded from an AES-encrypted zip, a
 * directory of XML files or a folder tree of PDFs, and the Zeitprogramm types form a nested grid
 * of time segments with change notification.
 */
using HERMES.Interface;
using HERMES.Util.Extensions;
using KwlInbetriebnahme.Generic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml.Serialization;
using System.Timers;
using System.Windows.Threading;
using System.Windows.Controls;
using KwlInbetriebnahme.Generic.KwlDataset;

namespace KwlInbetriebnahme.Model
{
    /// <summary>
    /// XmlSerializer handles the whole class in WriteToFile and the Read methods, so public
    /// read-write members such as the two lists and the IsService and IsOem fields end up in the
    /// XML, while members marked XmlIgnore do not.
    /// </summary>
    public class Model
    {
        //Gesamte Parameterliste mit allen Kategorien
        public BindingList<ParameterBase> CompleteParameterList { get; set; } = new BindingList<ParameterBase>();
        /// <summary>
        /// The Read methods fill this list from each parameter's visibility, enabled and
        /// enabled-style lists, skipping entries already present; the timer handler does not read
        /// it and walks each parameter's own lists instead.
        /// </summary>
        public BindingList<ParameterVisibilityDependency> VisibilityDependencyList { get; set; } = new BindingList<ParameterVisibilityDependency>();

        private HERMESParaInterface ParaInterface = null;
        private HERMES.Interface.Device Device = null;
        private System.Timers.Timer UpdateProcessDataTimer = null;
        [XmlIgnore]
        private ParameterCrawler ParaCrawler = null;
        [XmlIgnore]
        public EventHandler OnFactoryDatasetUploadProgressChange;
        [XmlIgnore]
        public EventHandler OnDeviceConnectionLost = null;

        /// <summary>
        /// Both flags go into every dependency check; only WriteParameterToDevice changes them,
        /// when a ParameterCodeInput is written.
        /// </summary>
        public bool IsService = false;
        public bool IsOem = false;

        /// <summary>
        /// Used only as the argument to CreateProtocollPdfAndDataset in CreateInstallationDokument.
        /// </summary>
        [XmlIgnore]
        public KwlSerial ConnectedDeviceSerial;

        public Model()
        {
            IsOem = false;
            IsService = false;
        }

        /// <summary>
        /// Must run before UploadFactorySettings, which uses ParaInterface and Device directly;
        /// each call builds a new crawler and a new 100 ms timer.
        /// </summary>
        public void Initialize(HERMESParaInterface Interface, HERMES.Interface.Device dev)
        {
            ParaInterface = Interface;
            Device = dev;

            // The same crawler is passed to every ReadFromDevice and CheckDependency call in the
            // timer handler.
            ParaCrawler = new ParameterCrawler(dev);

            UpdateProcessDataTimer = new System.Timers.Timer(100);
            UpdateProcessDataTimer.Elapsed += UpdateProcessDataTimer_Elapsed;

            // With AutoReset off the timer fires once; the handler restarts it after finishing a
            // pass, so passes never overlap and the next one begins 100 ms after the previous one
            // ends.
            UpdateProcessDataTimer.AutoReset = false;
            UpdateProcessDataTimer.Start();
        }

        /// <summary>
        /// System.Timers.Timer without a SynchronizingObject raises Elapsed on a thread-pool
        /// thread, so this pass runs off the UI thread.
        /// </summary>
        private void UpdateProcessDataTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if(Device != null)
            {
                // An exception from any parameter ends this pass at that parameter; the remaining
                // parameters keep the flags from the previous pass, and the timer is still
                // restarted below.
                try
                {
                    // The crawler works once per pass, before any parameter is read through it.
                    ParaCrawler.ParameterCrawlerDoWork();

                    foreach (ParameterBase para in CompleteParameterList)
                    {
                        // Parameter vom Gerät auslesen und zwischenspeichern
                        para.ReadFromDevice(Device, ParaCrawler);
                        
                        //Sichtbarkeitsabhänigkeiten prüfen
                        bool vis = true;
                        // Each flag is the AND of its dependencies, and an empty list leaves it
                        // true. CheckDependency runs for every dependency even after the flag has
                        // turned false; only the GetDependencyInfo call is skipped by the
                        // short-circuit &&. Example: results true, false, true give false.
                        foreach (var depend in para.VisibilityDependency)
                        {
                            depend.CheckDependency(ParaCrawler, Device, IsService, IsOem);
                            vis = vis && depend.GetDependencyInfo();
                        }
                        
                        para.IsElementVisible = vis;

                        bool enabled = true;
                        // Same AND rule, over the enabled dependencies.
                        foreach (var depend in para.EnabledDependency)
                        {
                            depend.CheckDependency(ParaCrawler, Device, IsService, IsOem);
                            enabled = enabled && depend.GetDependencyInfo();
                        }
                        para.IsElementEnabled = enabled;

                        bool enabledStyle = true;
                        // Same AND rule, over the enabled-style dependencies.
                        foreach (var depend in para.EnabledStyleDependency)
                        {
                            depend.CheckDependency(ParaCrawler, Device, IsService, IsOem);
                            enabledStyle = enabledStyle && depend.GetDependencyInfo();
                        }
                        para.IsElementEnabledStyle = enabledStyle;
                    }
                }
                catch (Exception exp)
                {

                }
            }
            else
            {
                // The timer is stopped instead of restarted, so the event fires once per loss;
                // polling resumes only after a new Initialize.
                OnDeviceConnectionLost(this, new EventArgs());
                UpdateProcessDataTimer.Stop();
                return;
            }
            // Restarted only after the whole pass, whether it completed or threw.
            UpdateProcessDataTimer.Start();
        }

        /// <summary>
        /// Does nothing without a device. The type test is exact, so a subclass of
        /// ParameterCodeInput leaves the modes unchanged. The flags are copied before the write and
        /// take effect in the next timer pass.
        /// </summary>
        public void WriteParameterToDevice(EditableParameterBase para)
        {
            if (Device != null)
            {
                if (para.GetType() == typeof(ParameterCodeInput))
                {
                    IsService = ((ParameterCodeInput)para).IsServiceModeEnabled;
                    IsOem = ((ParameterCodeInput)para).IsOemModeEnabled;
                }

                para.WriteToDevice(Device);
            }
        }

        /// <summary>
        /// Acts only for an exact ParameterInbetriebnahmeAbschluss with a device attached. If the
        /// folder dialog ends with anything but OK it returns; otherwise every parameter of
        /// CompleteParameterList, in list order, is added to a ProtocollGenerator for the chosen
        /// folder before CreateProtocollPdfAndDataset runs.
        /// </summary>
        public void CreateInstallationDokument(EditableParameterBase para)
        {
            if (Device != null &&
                para != null &&
                para.GetType() == typeof(ParameterInbetriebnahmeAbschluss))
            {
                var abschlussPara = (ParameterInbetriebnahmeAbschluss)para;

                // The WinForms dialog is modal and needs an STA thread, so this method must be
                // called from the UI side.
                System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                folderDialog.Description = "Speicherpfad auswählen";

                if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                var protocollGen = new ProtocollGenerator(Device, folderDialog.SelectedPath, abschlussPara);
                 
                foreach (var currentPara in CompleteParameterList)
                { 
                    protocollGen.AddParameterListElement(currentPara); 
                }

                protocollGen.CreateProtocollPdfAndDataset(ConnectedDeviceSerial);
            }
        }



        /// <summary>
        /// Returns false without writing anything when a required device parameter is missing or
        /// the device has fewer slots than Data has entries. Otherwise it runs the whole sequence
        /// and returns true, even when a poll loop gave up waiting. Thread.Sleep blocks the caller
        /// for the full run.
        /// </summary>
        public bool UploadFactorySettings(ExportDataStructure Data, string Serial)
        {
            bool isSuccessRead = true;
            var progress = new FactorySettingsUpdateProgress();
            ushort paraHexNr = 0;

            // &= does not short-circuit, so all seven lookups run and isSuccessRead stays true
            // only if every one succeeds.
            isSuccessRead &= Device.Parameters.TryGetValue(2003, out HERMES.Interface.Parameter CoreDataFlagPara);
            isSuccessRead &= Device.Parameters.TryGetValue(2004, out HERMES.Interface.Parameter CoreDataSetCountPara);
            isSuccessRead &= Device.Parameters.TryGetValue(2000, out HERMES.Interface.Parameter CoreDataIdPara);
            isSuccessRead &= Device.Parameters.TryGetValue(2001, out HERMES.Interface.Parameter CoreDataSubIdPara);
            isSuccessRead &= Device.Parameters.TryGetValue(2002, out HERMES.Interface.Parameter CoreDataValuePara);
            isSuccessRead &= Device.Parameters.TryGetValue(4, out HERMES.Interface.Parameter debuglogPara);
            isSuccessRead &= Device.Parameters.TryGetValue(94, out HERMES.Interface.Parameter serialNumberPara);

            // This first report goes out before any check, so listeners see the initial progress
            // state even when the method then returns false.
            OnFactoryDatasetUploadProgressChange(progress, new EventArgs());


            if (isSuccessRead)
            {

                // Example: a device reporting 50 slots accepts a dataset of up to 50 entries,
                // while 51 entries return false.
                byte DatasetCount = CoreDataSetCountPara.ReadFromDevice<byte>(0);

                if (DatasetCount >= Data.ParameterData.Count)
                {
                    progress.Progress.Maximum = Data.ParameterData.Count;
                    progress.State = FactorySettingsUpdateState.UPLOADING_DATA;
                    OnFactoryDatasetUploadProgressChange(progress, new EventArgs());

                    // Free paras for upload to device
                    CoreDataFlagPara.WriteToDevice((byte)1);

                    // All DatasetCount slots are zeroed first, so slots beyond the uploaded
                    // entries hold zero rather than earlier data. The indexed writes below then
                    // fill slots 0 to Count-1 in list order.
                    CoreDataIdPara.WriteToDevice(new ushort[DatasetCount]);
                    CoreDataSubIdPara.WriteToDevice(new ushort[DatasetCount]);
                    CoreDataValuePara.WriteToDevice(new uint[DatasetCount]);

                    foreach (var currentData in Data.ParameterData)
                    {
                        CoreDataIdPara.WriteToDevice(currentData.ParameterId, paraHexNr);
                        CoreDataSubIdPara.WriteToDevice(currentData.ParameterSubId, paraHexNr);
                        CoreDataValuePara.WriteToDevice(currentData.Werkseinstellungen, paraHexNr);

                        paraHexNr++;
                        progress.Progress.Value++;
                        OnFactoryDatasetUploadProgressChange(progress, new EventArgs());
                        // 150 ms pause per entry; for example, 40 entries add 6 s of waiting.
                        Thread.Sleep(150);
                    }

                    // Let datasets be reached by device
                    CoreDataFlagPara.WriteToDevice((byte)0);
                    // The serial goes out after the flag is reset and before the command codes.
                    serialNumberPara.WriteToDevice(Serial);

                    int MaximumAttempts = 10;
                    progress.State = FactorySettingsUpdateState.SAVING_SETTINGS;
                    OnFactoryDatasetUploadProgressChange(progress, new EventArgs());
                    // Each stage writes fixed command codes to parameter 4 and then polls it until
                    // the device reports "0".
                    debuglogPara.WriteToDevice(12345u);

                    // Poll pattern used by all four loops: read, wait, stop on "0". The
                    // post-decrement check sees MaximumAttempts go 10, 9, … 0, so a loop gives up
                    // after 11 reads, about 22 s here, and the sequence continues either way.
                    while (true)
                    {
                        // check if debug code has been processed
                        debuglogPara.ReadFromDevice();

                        Thread.Sleep(2000);
                        // Value is "0" (empty) > command has been processed
                        if (debuglogPara.RawValue() == "0")
                        {
                            break;
                        }
                        if (MaximumAttempts-- <= 0)
                        {
                            break;
                        }
                    }

                    progress.State = FactorySettingsUpdateState.RESTORING_DEFAULT;
                    OnFactoryDatasetUploadProgressChange(progress, new EventArgs());
                    // Two codes written 1 s apart, then the same poll pattern.
                    debuglogPara.WriteToDevice(21930u);
                    Thread.Sleep(1000);
                    debuglogPara.WriteToDevice(43605u);

                    MaximumAttempts = 10;

                    while (true)
                    {
                        debuglogPara.ReadFromDevice();
                        Thread.Sleep(2000);

                        if (debuglogPara.RawValue() == "0")
                        {
                            break;
                        }
                        if (MaximumAttempts-- <= 0)
                        {
                            break;
                        }
                    }

                    // Next code, then the same poll pattern with a fresh attempt count.
                    debuglogPara.WriteToDevice(1u);
                    MaximumAttempts = 10;


                    while (true)
                    {
                        debuglogPara.ReadFromDevice();
                        Thread.Sleep(2000);

                        if (debuglogPara.RawValue() == "0")
                        {
                            break;
                        }
                        if (MaximumAttempts-- <= 0)
                        {
                            break;
                        }
                    }

                    debuglogPara.WriteToDevice(2u);
                    MaximumAttempts = 10;


                    // This last poll waits 4 s per read, so up to about 44 s.
                    while (true)
                    {
                        debuglogPara.ReadFromDevice();
                        Thread.Sleep(4000);

                        if (debuglogPara.RawValue() == "0")
                        {
                            break;
                        }
                        if (MaximumAttempts-- <= 0)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }

            // From here on every device registered on ParaInterface, not only Device, gets a fixed
            // value written to its parameter 28 and is dropped. The loop ends when Devices is
            // empty or a DropDevice call throws.
            progress.State = FactorySettingsUpdateState.RESTARTING_DEVICE;
            OnFactoryDatasetUploadProgressChange(progress, new EventArgs());
            while (ParaInterface.Devices.Count > 0)
            {
                ParaInterface.Devices[0].Parameters[28].WriteToDevice(336742804u);
                try
                {
                    ParaInterface.DropDevice(ParaInterface.Devices[0]);
                }
                catch
                {
                    // DON'T REMOVE THIS TRY/CATCH: (strange behaviour of HERMES-Terminal)
                    break;
                }
            }

            if (Device != null )
            {
                Device.Disconnect();
            }
            // With Device null, the next timer tick raises OnDeviceConnectionLost and stops the
            // timer.
            Device = null;


            return true;
        }

        /// <summary>
        /// With a device attached, writes "1" through Device.WriteToDevice with 4 and 0;
        /// StoreParameterToNVRam differs only in writing "2". Without a device both do nothing.
        /// </summary>
        public void StoreParameterToFlash()
        {
            if(Device != null)
            {
                Device.WriteToDevice(4, 0, "1");
            }
        }

        public void StoreParameterToNVRam()
        {
            if(Device != null)
            {
                Device.WriteToDevice(4, 0, "2");
            }
        }

        /// <summary>
        /// Writes this model as plain XML and overwrites any file at path. ReadFromDir reads this
        /// format; ReadFromFile expects an encrypted zip instead.
        /// </summary>
        public void WriteToFile(String path)
        {
            using (System.IO.TextWriter writer = new System.IO.StreamWriter(path, false, Encoding.Default))
            {
                var xmlSerializer = new XmlSerializer(typeof(Model));
                xmlSerializer.Serialize(writer, this);
                writer.Close();
            }
        }

        /// <summary>
        /// Decrypts the file, opens it as a zip and deserializes every entry as a Model, merging
        /// all entries' parameters into one new model in archive order. Any failure returns the
        /// model with whatever was merged before it, so a bad file yields an empty or partial model
        /// instead of an exception.
        /// </summary>
        public static Model ReadFromFile(String path)
        {
            Model model = new Model();
            try
            {
                var fileReader = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);

                var aesProvider = new AesCryptoServiceProvider();
                // A 128-bit block and 256-bit key require a 16-byte IV and a 32-byte key; ASCII
                // gives one byte per character.
                aesProvider.BlockSize = 128;
                aesProvider.KeySize = 256;
                aesProvider.Key = UTF8Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0123456789ABCDEF");
                aesProvider.IV = UTF8Encoding.ASCII.GetBytes("IV_PLACEHOLDER_0");

                CryptoStream csReader = new CryptoStream(fileReader, aesProvider.CreateDecryptor(), CryptoStreamMode.Read);
                var archive = new ZipArchive(csReader, ZipArchiveMode.Read);

                foreach (var entry in archive.Entries)
                {
                    // Each entry is read whole into memory and decoded as UTF-7, so the archived
                    // XML has to be in that encoding.
                    BinaryReader reader = new BinaryReader(entry.Open(), Encoding.UTF7);
                    StreamReader streamReader = new StreamReader(new MemoryStream(reader.ReadBytes((int)entry.Length)), Encoding.UTF7);

                    var xmlSerializer = new XmlSerializer(typeof(Model));
                    Model returnModel = (Model)xmlSerializer.Deserialize(streamReader);
                    streamReader.Close();

                    // Parameters are appended. Dependencies from all three lists go into the
                    // single VisibilityDependencyList, and the Contains test keeps one that
                    // several parameters share from being listed twice.
                    foreach(var currentPara in returnModel.CompleteParameterList)
                    {
                        model.CompleteParameterList.Add(currentPara);

                        foreach(var currentDependency in currentPara.VisibilityDependency)
                        {
                            if(!model.VisibilityDependencyList.Contains(currentDependency))
                            {
                                model.VisibilityDependencyList.Add(currentDependency);
                            }
                        }

                        foreach (var currentDependency in currentPara.EnabledDependency)
                        {
                            if (!model.VisibilityDependencyList.Contains(currentDependency))
                            {
                                model.VisibilityDependencyList.Add(currentDependency);
                            }
                        }

                        foreach (var currentDependency in currentPara.EnabledStyleDependency)
                        {
                            if (!model.VisibilityDependencyList.Contains(currentDependency))
                            {
                                model.VisibilityDependencyList.Add(currentDependency);
                            }
                        }
                    }
                }
                fileReader.Close();
            }
            catch
            {
                return model;
            }

            return model;
        }

        /// <summary>
        /// Treats every file directly in path, not in subfolders, as a plain XML Model in the
        /// format WriteToFile produces, and merges them the same way ReadFromFile does, in the
        /// order GetFiles returns. GetFiles runs outside the try, so a missing directory throws to
        /// the caller; a file that fails to parse stops the loop, and the files merged so far are
        /// returned.
        /// </summary>
        public static Model ReadFromDir(String path)
        {
            Model model = new Model();
            var pathList = new List<string>();
            pathList.AddRange(Directory.GetFiles(path));

            try
            {
                foreach (var file in pathList)
                {
                    using (var reader = new FileStream(file, FileMode.Open, FileAccess.Read))
                    {
                        var xmlSerializer = new XmlSerializer(typeof(Model));
                        Model returnModel = (Model)xmlSerializer.Deserialize(reader);
                        reader.Close();

                        foreach (var currentPara in returnModel.CompleteParameterList)
                        {
                            model.CompleteParameterList.Add(currentPara);

                            foreach (var currentDependency in currentPara.VisibilityDependency)
                            {
                                if (!model.VisibilityDependencyList.Contains(currentDependency))
                                {
                                    model.VisibilityDependencyList.Add(currentDependency);
                                }
                            }

                            foreach (var currentDependency in currentPara.EnabledDependency)
                            {
                                if (!model.VisibilityDependencyList.Contains(currentDependency))
                                {
                                    model.VisibilityDependencyList.Add(currentDependency);
                                }
                            }

                            foreach (var currentDependency in currentPara.EnabledStyleDependency)
                            {
                                if (!model.VisibilityDependencyList.Contains(currentDependency))
                                {
                                    model.VisibilityDependencyList.Add(currentDependency);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception exp)
            {

            }

            return model;
        }

        /// <summary>
        /// Adds one ParameterGroup for each visible subfolder of path that holds files, plus one
        /// ParameterVirtualMultiState for each visible .pdf in that subfolder. The entries go into
        /// oldModel's list in place, and the same instance is returned. GetDirectories runs outside
        /// the try; any later exception ends the scan, keeping what was already added.
        /// </summary>
        public static Model AddDokumentationParameter(Model oldModel, String path)
        {

            var pathList = new List<string>();
            String[] pathArray = Directory.GetDirectories(path);
            pathList.AddRange(pathArray);

            if (pathList.Count != 0)
            {
                try
                {
                    // The id is raised before first use, so groups get 10001, 10002 and so on in
                    // folder order, all with base id 10000.
                    ushort groupId = 10000;
                    foreach (var folder in pathList)
                    {
                        var dirInfo = new DirectoryInfo(folder);

                        if (!dirInfo.Attributes.HasFlag(FileAttributes.Hidden))
                        {
                            var pdfPathList = new List<string>();
                            pdfPathList.AddRange(Directory.GetFiles(folder));

                            // Any file counts here, even a hidden or non-PDF one, so a folder can
                            // yield a group without PDF entries.
                            if (pdfPathList.Count != 0)
                            {
                                groupId++;

                                ParameterGroup groupPara = new ParameterGroup();
                                groupPara.GroupId = groupId;
                                groupPara.BaseGroupId = 10000;
                                groupPara.Name = dirInfo.Name;
                                groupPara.RawValue = "";
                                groupPara.IconPath = @"../Bilder/anleitung.png";
                                // One dependency instance, identified by "TestTrue", is shared by
                                // the group and all its PDF parameters across all three dependency
                                // lists.
                                ParameterVisibilityDependency paraVisibility = new ParameterVisibilityDependency();
                                paraVisibility.Identifier = "TestTrue";
                                groupPara.EnabledDependency = new List<ParameterVisibilityDependency>();
                                groupPara.EnabledStyleDependency = new List<ParameterVisibilityDependency>();
                                groupPara.VisibilityDependency = new List<ParameterVisibilityDependency>();
                                groupPara.EnabledDependency.Add(paraVisibility);
                                groupPara.EnabledStyleDependency.Add(paraVisibility);
                                groupPara.VisibilityDependency.Add(paraVisibility);

                                for (int i = 0; i < pdfPathList.Count; i++)
                                {
                                    var pdf = new FileInfo(pdfPathList[i]);
                                    // The extension comparison is case-sensitive, so "Plan.PDF" is
                                    // skipped.
                                    if (!pdf.Attributes.HasFlag(FileAttributes.Hidden) && pdf.Extension == ".pdf")
                                    {
                                        var pdfPara = new ParameterVirtualMultiState();
                                        pdfPara.GroupId = groupId;
                                        // Replace removes every occurrence of the extension, not
                                        // only the trailing one: "Plan.pdf" gives "Plan" and
                                        // "a.pdf.pdf" gives "a".
                                        pdfPara.Name = pdf.Name.Replace(pdf.Extension, "");
                                        pdfPara.RawValue = "";
                                        pdfPara.Identifier = "Anleitung";
                                        pdfPara.FallbackValue = pdfPara.Name;
                                        // TryFindResource returns null for a missing key, and
                                        // string concatenation turns that null into empty text.
                                        pdfPara.EditText = pdfPara.Name + " " + App.Instance.TryFindResource("anzeigen");
                                        pdfPara.IconPath = @"../Bilder/anleitung.png";
                                        pdfPara.EnabledDependency = new List<ParameterVisibilityDependency>();
                                        pdfPara.EnabledStyleDependency = new List<ParameterVisibilityDependency>();
                                        pdfPara.VisibilityDependency = new List<ParameterVisibilityDependency>();
                                        pdfPara.EnabledDependency.Add(paraVisibility);
                                        pdfPara.EnabledStyleDependency.Add(paraVisibility);
                                        pdfPara.VisibilityDependency.Add(paraVisibility);

                                        // The first state is keyed by the file's full path and the
                                        // second by an empty key. Their values are the localized
                                        // yes/no strings, which are null if a resource is missing.
                                        pdfPara.ParameterStates = new List<ParameterValueState>();
                                        ParameterValueState falseValue = new ParameterValueState();
                                        ParameterValueState trueValue = new ParameterValueState();

                                        trueValue.Key = pdfPathList[i];
                                        falseValue.Key = "";
                                        falseValue.Value = App.Instance.TryFindResource("nein") as string;
                                        trueValue.Value = App.Instance.TryFindResource("ja") as string;

                                        pdfPara.ParameterStates.Add(trueValue);
                                        pdfPara.ParameterStates.Add(falseValue);

                                        oldModel.CompleteParameterList.Add(pdfPara);
                                    }
                                }

                                // The group is added after its PDF parameters.
                                oldModel.CompleteParameterList.Add(groupPara);
                            }
                        }
                    }
                }
                catch
                {

                }
            }

            return oldModel;
        }


    }

    /// <summary>
    /// Each setter raises change events for both the raw byte and its derived string, so bindings
    /// to either one refresh.
    /// </summary>
    [Serializable]
    public class ZeitProgrammSegment : INotifyPropertyChanged
    {
        protected byte _startZeit = 0;
        protected byte _endZeit = 0;
        protected byte _luftstufe = 0;

        public byte StartZeit
        {
            get { return _startZeit; }
            set
            {
                _startZeit = value;
                this.InvokePropertyChanged("StartZeit");
                this.InvokePropertyChanged("StartZeitString");
            }
        }

        public String StartZeitString
        {
            get
            {
                // Times count quarter-hours: 34 × 15 = 510 minutes gives "08:30". A value of 96
                // gives 1440, which is shown as "23:59" so that midnight never reads "24:00".
                uint time = (uint)(StartZeit * 15);

                if (time == 1440)
                {
                    time = 1439;
                }

                return String.Format("{0:00}:{1:00}", (time / 60), (time % 60));
            }
        }

        public byte EndZeit
        {
            get { return _endZeit; }
            set
            {
                _endZeit = value;
                this.InvokePropertyChanged("EndZeit");
                this.InvokePropertyChanged("EndZeitString");
            }
        }

        public String EndZeitString
        {
            get
            {
                // Same quarter-hour rule as StartZeitString.
                uint time = (uint)(EndZeit * 15);

                if (time == 1440)
                {
                    time = 1439;
                }

                return String.Format("{0:00}:{1:00}", (time / 60), (time % 60));
            }
        }

        public byte Luftstufe
        {
            get { return _luftstufe; }
            set
            {
                _luftstufe = value;
                this.InvokePropertyChanged("Luftstufe");
                this.InvokePropertyChanged("LuftstufeString");
            }
        }

        public String LuftstufeString
        {
            get
            {
                // Levels 0 to 7 map to localized resources; any other value gives an empty string,
                // and a missing resource gives null.
                switch (Luftstufe)
                {
                    case 0:
                        return App.Instance.TryFindResource("Aus") as string;

                    case 1:
                        return App.Instance.TryFindResource("Feuchteschutz") as string;

                    case 2:
                        return App.Instance.TryFindResource("Reduziert") as string;

                    case 3:
                        return App.Instance.TryFindResource("Nenn") as string;

                    case 4:
                        return App.Instance.TryFindResource("Intensiv") as string;

                    case 5:
                        return App.Instance.TryFindResource("Zone1") as string;

                    case 6:
                        return App.Instance.TryFindResource("Zone2") as string;

                    case 7:
                        return App.Instance.TryFindResource("ZoneSensor") as string;

                    default:
                        return "";
                }
            }
        }

        public ZeitProgrammSegment ShallowCopy()
        {
            // MemberwiseClone copies the three byte fields and also the PropertyChanged delegate,
            // so the copy notifies the same subscribers.
            return (ZeitProgrammSegment)this.MemberwiseClone();
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void InvokePropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    public class ZeitprogrammTag : INotifyPropertyChanged
    {
        protected ZeitProgrammSegment[] _segment;

        public ZeitProgrammSegment[] Segment
        {
            get { return this._segment; }
            // Replacing the array raises Segment; edits inside the array are reported only by the
            // segments themselves.
            set
            {
                this._segment = value;
                this.InvokePropertyChanged("Segment");
            }
        }

        /// <summary>
        /// A new day holds four segments, each with start, end and level at 0.
        /// </summary>
        public ZeitprogrammTag()
        {
            Segment = new ZeitProgrammSegment[4];
            for (int i = 0; i < Segment.Length; i++)
            {
                Segment[i] = new ZeitProgrammSegment();
            }
        }

        /// <summary>
        /// The copy shares the same Segment array and segment objects with the original, so editing
        /// a segment through either one changes both.
        /// </summary>
        public ZeitprogrammTag ShallowCopy()
        {
            return (ZeitprogrammTag)this.MemberwiseClone();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void InvokePropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Holds seven ZeitprogrammTag entries, all created non-null by the constructor.
    /// </summary>
    public class ZeitprogrammJahreszeit
    {
        public ZeitprogrammTag[] Tag;

        public ZeitprogrammJahreszeit()
        {
            Tag = new ZeitprogrammTag[7];
            for (int i = 0; i < Tag.Length; i++)
            {
                Tag[i] = new ZeitprogrammTag();
            }
        }
    }

    /// <summary>
    /// Holds two ZeitprogrammJahreszeit entries, so a new Zeitprogramm contains 2 × 7 × 4 = 56
    /// segments.
    /// </summary>
    public class Zeitprogramm
    {
        public ZeitprogrammJahreszeit[] Jahreszeit;

        public Zeitprogramm()
        {
            Jahreszeit = new ZeitprogrammJahreszeit[2];
            for (int i = 0; i < Jahreszeit.Length; i++)
            {
                Jahreszeit[i] = new ZeitprogrammJahreszeit();
            }

        }
    }
}
