/*
 * Lets the user save the connected device's parameter values to an XML file or restore such a file
 * onto the device. Which action runs depends on Identifier, and it runs only when the current
 * state key is "1". Saving reads all values from the device and writes them to a path chosen in a
 * save dialog. Restoring loads the file as a second Device, walks its parameters and writes each
 * writable one whose ID also exists on the live device, skipping a fixed set of IDs. The progress
 * properties and the upload visibility flag raise change notifications, so a bound view can follow
 * the restore.
 */
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using KwlInbetriebnahme.Steuerelemente.Picker;
using System;
using System.Threading;
using System.Windows;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ParameterDataset : ParameterVirtualMultiState
    {
        /// <summary>
        /// Backs ProgressValue; WriteDatasetToDevice adds one fixed step to it for every file
        /// parameter it visits.
        /// </summary>
        private double _ProgressValue;
        private int _ProgressMin;
        private int _ProgressMax;
        public bool _DatasetUploadVisibility;

        /// <summary>
        /// Always returns an empty string, so this parameter shows no value of its own.
        /// </summary>
        public override string Value
        {
            get { return ""; }
        }

        public double ProgressValue
        {
            get { return _ProgressValue; }
            set 
            {
                _ProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }

        public int ProgressMin
        {
            get { return _ProgressMin; }
            set
            {
                _ProgressMin = value;
                OnPropertyChanged("ProgressMin");
            }
        }

        public int ProgressMax
        {
            get { return _ProgressMax; }
            set
            {
                _ProgressMax = value;
                OnPropertyChanged("ProgressMax");
            }
        }

        public bool DatasetUploadVisibility
        {
            get { return _DatasetUploadVisibility; }
            set
            {
                _DatasetUploadVisibility = value;
                OnPropertyChanged("DatasetUploadVisibility");
            }
        }


        /// <summary>
        /// Any identifier other than the two handled here, or a state key other than "1", makes
        /// this a no-op. Both branches block on modal Windows Forms dialogs.
        /// </summary>
        public override void WriteToDevice(Device dev)
        {
            switch (Identifier)
            {
                case "ReadDataset":
                    if (ActualState().Key == "1")
                    {
                        // The device is read before the save dialog opens, so this read happens
                        // even when the user then cancels saving.
                        dev.ReadAllParameterValues(true);
                        System.Windows.Forms.SaveFileDialog dlgSave = new System.Windows.Forms.SaveFileDialog();
                        dlgSave.Filter = "xml files (*.xml)|*.xml";
                        dlgSave.FilterIndex = 1;
                        dlgSave.RestoreDirectory = true;
                        if (dlgSave.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // Writes the device object, holding the values just read, to the
                            // chosen XML path.
                            dev.WriteToFile(dlgSave.FileName);
                        }

                    }
                    break;
                case "WriteDataset":
                    if (ActualState().Key == "1")
                    {
                        System.Windows.Forms.OpenFileDialog dlgOpen = new System.Windows.Forms.OpenFileDialog();
                        dlgOpen.Filter = "xml files (*.xml)|*.xml";
                        dlgOpen.FilterIndex = 1;
                        dlgOpen.RestoreDirectory = true;
                        if (dlgOpen.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // The range is reset to 0..100 before every upload;
                            // WriteDatasetToDevice also divides 100 to get its step, so the two
                            // must stay equal.
                            ProgressMin = 0;
                            ProgressMax = 100;
                            ProgressValue = 0;

                            // Set true just before the synchronous upload call and false after it
                            // returns, so the flag marks the time WriteDatasetToDevice runs on
                            // this thread.
                            DatasetUploadVisibility = true;
                            WriteDatasetToDevice(dev, dlgOpen.FileName);
                            DatasetUploadVisibility = false;
                        }

                    }
                    break;
            }
        }

        /// <summary>
        /// Empty: this parameter holds no device value, so a read leaves it unchanged.
        /// </summary>
        public override void ReadFromDevice(Device dev, ParameterCrawler crawler)
        {
        }

        /// <summary>
        /// Restores a dataset file onto the connected device. Parameter 96 is set to "1" before the
        /// transfer and back to "0" after it, also when the transfer throws, so the device sees the
        /// whole upload bracketed by this flag.
        /// </summary>
        private void WriteDatasetToDevice(Device dev, string Filename)
        {
                // Datensatz laden
                Device fileDev = Device.ReadFromFile(Filename);
                // Stays 0 when the file has no parameters; the loop then adds nothing and the bar
                // jumps straight to ProgressMax at the end.
                double ProgressPerParameter = 0;

                Parameter transferFlag = dev.Parameters[96];
                // Written before the try block, so the finally that writes "0" only runs once this
                // write has completed.
                transferFlag.WriteToDevice("1");
                try
                {

                // Progressbar berechnen
                if (fileDev.Parameters.Count > 0)
                {
                    // Splits 100 evenly over all file parameters; e.g. 200 parameters give 0.5
                    // each. Every path through the loop adds exactly one step, so the total
                    // reaches 100 once all are visited.
                    ProgressPerParameter = 100f / fileDev.Parameters.Count;
                }

                // fileDev is already dereferenced above this check, so a null result from
                // ReadFromFile fails before reaching it.
                if (fileDev != null && dev != null)
                {
                // File parameters are matched to device parameters by ParameterID. Only those
                // found on the device and whose file access modes include WriteActive can be
                // written; all others just advance the bar.
                foreach (Parameter filePara in fileDev.Parameters.Values)
                {
                    Parameter devicePara;

                    // Datenbanken übereinstimmend
                    if (dev.Parameters.TryGetValue(filePara.ParameterID, out devicePara))
                    {
                        // Wird im aktuellen Geraet schreibend ODER schreibend/lesend Verwendet
                        if ((filePara.AccessModes & ParameterAccessMode.WriteActive) > ParameterAccessMode.Unnamed )
                        {
                            // Parameter hat keine Werte zum Schreiben
                            if (filePara.Values == null)
                            {
                                ProgressValue += ProgressPerParameter;
                                continue;
                            }
                            else
                                if (!IsValidParameterForTransfer(filePara.ParameterID))
                                {
                                    // IDs refused by IsValidParameterForTransfer are skipped even
                                    // when they are writable and have values.
                                    ProgressValue += ProgressPerParameter;
                                    continue;
                                }

                            // Parameter hat keine ganzen Subids zum Schreiben
                            bool reject = false;
                            // Every subid from 0 to SubIDCount-1 must hold a value. A single null
                            // rejects the whole parameter, so it is never written partially.
                            for (ushort subid = 0; subid < filePara.SubIDCount; subid++)
                            {
                                if (filePara.Values[subid] == null)
                                {
                                    reject = true;
                                }
                            }

                            if (reject)
                            {
                                ProgressValue += ProgressPerParameter;
                                continue;
                            }

                            // Parameter schreiben
                            devicePara.WriteToDevice(filePara.Values);
                            // A fixed 50 ms pause after each write means N written parameters take
                            // at least N×50 ms; e.g. 200 writes add about 10 s.
                            Thread.Sleep(50);
                            ProgressValue += ProgressPerParameter;
                        }
                        // Nur lesender Zugriff
                        else {
                            ProgressValue += ProgressPerParameter;
                        }
                        // Processes pending window messages once for each parameter found on the
                        // device, but not for IDs missing there.
                        System.Windows.Forms.Application.DoEvents();
                    }
                    // nicht im gleichen Geraet verwendet
                    else{
                        ProgressValue += ProgressPerParameter;
                    }
                }
                }

                // Forces the bar to its end even when the summed float steps fall just short of
                // 100.
                ProgressValue = ProgressMax;
                }
                finally
                {
                    transferFlag.WriteToDevice("0");
                }
        }
        /// <summary>
        /// Returns false for 15 fixed IDs. This includes 96, so the transfer flag set around the
        /// loop is not overwritten from the file. It also includes 92, so the date and time subids
        /// that ParameterDate and ParameterTime write are not restored.
        /// </summary>
        private bool IsValidParameterForTransfer(ushort ParaID)
        {
            return ( ParaID != 4 &&
                     ParaID != 13 &&
                     ParaID != 28 &&
                     ParaID != 29 &&
                     ParaID != 30 &&
                     ParaID != 91 &&
                     ParaID != 92 &&
                     ParaID != 93 &&
                     ParaID != 94 &&
                     ParaID != 95 &&
                     ParaID != 96 &&
                     ParaID != 245 && // SchieberResetMaster 
                     ParaID != 236 && // EepromLoeschenMaster
                     ParaID != 237 && // KopplungLoeschenMaster
                     ParaID != 238 ); //Backup erstellen
            
        }
    }
}
