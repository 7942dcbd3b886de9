/*
 * Lets the user browse the model's parameter list one group level at a time, edit entries and send
 * unit commands. A stack of entered group entries decides which entries are listed: choosing a
 * group pushes it, Back pops it, and each change rebuilds the list. Choosing an editable entry
 * binds a shallow copy to the edit area. OK checks the copy, asks for confirmation where needed,
 * writes it through the model and documents it. The factory settings upload runs on a worker
 * thread and reports its progress through a model event, which is marshalled back to the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using KwlInbetriebnahme.Generic.KwlDataset;
using KwlInbetriebnahme.Model;
using KwlInbetriebnahme.Steuerelemente.Picker;
using Microsoft.Win32;

namespace KwlInbetriebnahme
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml: lists the entries of one group at a time, edits a
    /// copy of the chosen entry and sends the unit's commands.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly Model.Model _model;

        /// <summary>
        /// The group entries entered, innermost last; the list shows the group of the last one, or
        /// group 0.
        /// </summary>
        private readonly Stack<ParameterBase> _gruppen = new Stack<ParameterBase>();

        public MainWindow(Model.Model model)
        {
            InitializeComponent();
            _model = model;
            // The sender is the progress object itself. This can run on the worker thread started
            // by Werkseinstellungen_Click, so the text is set through Dispatcher.Invoke. For
            // example, state UPLOADING_DATA with 12 of 40 done shows "UPLOADING_DATA 12/40".
            _model.OnFactoryDatasetUploadProgressChange += (sender, e) =>
            {
                var progress = (FactorySettingsUpdateProgress)sender;
                Dispatcher.Invoke(() => UploadStatus.Text = progress.State + " " + progress.Progress.Value + "/" + progress.Progress.Maximum);
            };
            // The factory upload later reads this text box, so the serial it sends is whatever the
            // box holds at that moment.
            Seriennummer.Text = model.ConnectedDeviceSerial?.ToString();
            // The stack is still empty here, so the top level, group 0, is listed.
            GruppeAnzeigen();
        }

        #region Groups

        /// <summary>
        /// Only these four types open a level. Any other type is either edited or ignored when
        /// chosen.
        /// </summary>
        private static bool IstGruppe(ParameterBase para)
        {
            return para is ParameterGroup || para is ParameterVirtualGroup || para is ParameterHomeLeftGroup || para is ParameterHomeRightGroup;
        }

        /// <summary>
        /// A group entry stands under its BaseGroupId, any other entry under its GroupId.
        /// </summary>
        private void GruppeAnzeigen()
        {
            // With an empty stack the level is 0. After entering a group whose GroupId is 5, the
            // list holds the non-group entries with GroupId 5 and the group entries with
            // BaseGroupId 5.
            ushort gruppe = _gruppen.Count == 0 ? (ushort)0 : _gruppen.Peek().GroupId;
            Liste.ItemsSource = _model.CompleteParameterList
                .Where(p => (IstGruppe(p) ? p.BaseGroupId : p.GroupId) == gruppe)
                .OrderBy(p => p.SortIndex)
                .ToList();
        }

        private void Liste_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var para = Liste.SelectedItem as ParameterBase;
            if (para == null)
            {
                return;
            }
            // Clearing the selection raises SelectionChanged again with null, which the check
            // above returns on. It also lets the same entry be chosen again.
            Liste.SelectedItem = null;

            // Disabled entries, code inputs and entries that are not editable do nothing when
            // chosen.
            if (IstGruppe(para))
            {
                GruppeBetreten(para);
            }
            else if (para.IsElementEnabled && para is EditableParameterBase && !(para is ParameterCodeInput))
            {
                Bearbeiten((EditableParameterBase)para);
            }
        }

        private void GruppeBetreten(ParameterBase gruppe)
        {
            // A disabled group that carries a message shows that message and is then entered
            // anyway. Any other disabled group is not entered.
            if (gruppe is ParameterGroupWithEnterMsgIfDisabled mitMeldung && !gruppe.IsElementEnabled)
            {
                Melden(mitMeldung.ActualMessage);
            }
            else if (!gruppe.IsElementEnabled)
            {
                return;
            }

            // ActualMessage is read while ViewState is MessageOnEnter, and the state is set back
            // to GroupEntered afterwards.
            if (gruppe is ParameterGroupWithMsgAndAction mitAktion)
            {
                mitAktion.ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnEnter;
                Melden(mitAktion.ActualMessage);
                mitAktion.ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered;
            }

            // The group must be pushed before GruppeAnzeigen, because that method reads the level
            // from Peek.
            _gruppen.Push(gruppe);
            // An open copy belongs to the previous level, so the editor is closed.
            EditorSchliessen();
            GruppeAnzeigen();
        }

        private void Zurueck_Click(object sender, RoutedEventArgs e)
        {
            // At the top level there is nothing to leave.
            if (_gruppen.Count == 0)
            {
                return;
            }

            // Popping first makes GruppeAnzeigen list the level one step up. A leaving message is
            // read while ViewState is MessageOnLeaveBack.
            if (_gruppen.Pop() is ParameterGroupWithMsgAndAction mitAktion)
            {
                mitAktion.ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_MessageOnLeaveBack;
                Melden(mitAktion.ActualMessage);
                mitAktion.ViewState = ParameterGroupWithMsgAndAction.ViewState_e.ViewState_GroupEntered;
            }

            EditorSchliessen();
            GruppeAnzeigen();
        }

        private void Melden(string meldung)
        {
            // A null or empty message shows no box.
            if (!string.IsNullOrEmpty(meldung))
            {
                MessageBox.Show(meldung, Title);
            }
        }

        #endregion

        #region Editing

        /// <summary>
        /// Edits a copy, so that polling keeps writing the listed entry.
        /// </summary>
        private void Bearbeiten(EditableParameterBase para)
        {
            // A shallow copy shares its reference members with the listed entry. The schedule
            // therefore gets a fresh StoreZp and the IP entry a new KwlIpAdr, so edits to those do
            // not reach the listed entry.
            var kopie = (EditableParameterBase)para.ShallowCopy();
            if (kopie is ParameterScheduleEdit zeitprogramm)
            {
                zeitprogramm.StoreZp = new ZeitprogrammEdit { Tag = new ZeitprogrammTag() };
            }
            else if (kopie is ParameterIpAdr ip)
            {
                var ipAdr = ip.SelectedIp;
                ip.SelectedIp = new KwlIpAdr(ipAdr.IpAdr1, ipAdr.IpAdr2, ipAdr.IpAdr3, ipAdr.IpAdr4);
            }
            EditBereich.DataContext = kopie;
            EditBereich.Visibility = Visibility.Visible;
        }

        private void EditorSchliessen()
        {
            EditBereich.DataContext = null;
            EditBereich.Visibility = Visibility.Collapsed;
        }

        private void Abbrechen_Click(object sender, RoutedEventArgs e)
        {
            EditorSchliessen();
        }

        /// <summary>
        /// Asks first where the entry carries a message, fills the schedule's StoreZp, then writes
        /// the copy and documents it. A shown schedule is only drawn for its chosen day; a schedule
        /// copy without a source day and a sensor name without a sensor type write nothing.
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            var kopie = (EditableParameterBase)EditBereich.DataContext;

            // Both show types are treated as ParameterScheduleEdit. OK only redraws the graph for
            // the current day when some day is selected, and nothing is written. Setting
            // DataContext to null and back makes the bindings read the redrawn data.
            if (kopie is ParameterScheduleShow || kopie is ParameterScheduleZoneShow)
            {
                var anzeige = (ParameterScheduleEdit)kopie;
                if (anzeige.ParameterStatesSelection.Any(x => x.Selected))
                {
                    anzeige.CreateGraphDataFromSchedule(anzeige.ZeitprogrammAktuellerTag);
                }
                EditBereich.DataContext = null;
                EditBereich.DataContext = anzeige;
                return;
            }

            // && binds tighter than ||, so each line is one whole case. In these cases the editor
            // stays open and nothing is written.
            if (kopie is ParameterScheduleCopy quelle && !quelle.ParameterStatesSelection.Any(x => x.Selected)
                || kopie is ParameterEnOceanAnlernmodus anlernen && OhneSensortyp(anlernen.ParameterCommand, anlernen.SelectedSensorValue)
                || kopie is ParameterEnOceanDeviceEdit sensor && OhneSensortyp(sensor.ParameterCommand, sensor.SelectedSensorValue))
            {
                return;
            }

            // If the user cancels, the editor stays open with the copy unchanged.
            if (!Bestaetigt(kopie))
            {
                return;
            }

            // StoreZp was created in Bearbeiten. Here it receives the selected days. A copy
            // schedule also receives its target days and the source day.
            if (kopie is ParameterScheduleEdit zeitprogramm)
            {
                zeitprogramm.StoreZp.AuswahlTage = zeitprogramm.AuswahlTageBoolean;
                if (zeitprogramm is ParameterScheduleCopy kopieren)
                {
                    kopieren.StoreZp.AuswahlTargetTage = kopieren.AuswahlZielTageBoolean;
                    kopieren.StoreZp.Tag = kopieren.ZeitprogrammAktuellerTag;
                }
            }

            // The copy is written first and documented second, and the editor closes only after
            // both.
            _model.WriteParameterToDevice(kopie);
            _model.CreateInstallationDokument(kopie);
            EditorSchliessen();
        }

        private static bool OhneSensortyp(string befehl, ParameterValueState sensortyp)
        {
            // For example, "SubmitSensorName" with no sensor type selected gives true and blocks
            // the write. Any other command passes.
            return befehl == "SubmitSensorName" && sensortyp == null;
        }

        private bool Bestaetigt(EditableParameterBase kopie)
        {
            // The types are checked in order and the first match supplies the only message. An
            // enter-message state whose ShowMessage is false asks nothing.
            string meldung = null;
            if (kopie is ParameterMultiStateWithEnterMsg mitMeldung && mitMeldung.ShowMessage())
            {
                meldung = mitMeldung.ActualMessage;
            }
            else if (kopie is ParameterMultiStateWithConfirmation mitBestaetigung)
            {
                meldung = mitBestaetigung.ActualMessage;
            }
            else if (kopie is ParameterVirtualMultiStateWithConfirmation virtuellMitBestaetigung)
            {
                meldung = virtuellMitBestaetigung.ActualMessage;
            }
            else if (kopie is ParameterVirtualMultiStateBetriebsart betriebsart && betriebsart.CheckEcoBeforeChange())
            {
                meldung = betriebsart.ActualMessage;
            }

            // With no message the write goes ahead. Otherwise it goes ahead only when the user
            // presses OK.
            return string.IsNullOrEmpty(meldung) || MessageBox.Show(meldung, Title, MessageBoxButton.OKCancel) == MessageBoxResult.OK;
        }

        #endregion

        #region Unit commands

        private void Flash_Click(object sender, RoutedEventArgs e)
        {
            _model.StoreParameterToFlash();
        }

        private void NvRam_Click(object sender, RoutedEventArgs e)
        {
            _model.StoreParameterToNVRam();
        }

        private void ListeSpeichern_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled dialog writes nothing.
            var dialog = new SaveFileDialog { Filter = "xml files (*.xml)|*.xml" };
            if (dialog.ShowDialog(this) == true)
            {
                _model.WriteToFile(dialog.FileName);
            }
        }

        /// <summary>
        /// Uploads the factory settings of an XML file with the serial entered, off the UI thread.
        /// </summary>
        private async void Werkseinstellungen_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "xml files (*.xml)|*.xml" };
            if (dialog.ShowDialog(this) != true)
            {
                return;
            }

            ExportDataStructure daten;
            try
            {
                // XmlSerializer reports XML that does not match ExportDataStructure as
                // InvalidOperationException, which shows the failure text and uploads nothing.
                using (var reader = new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read))
                {
                    daten = (ExportDataStructure)new XmlSerializer(typeof(ExportDataStructure)).Deserialize(reader);
                }
            }
            catch (InvalidOperationException)
            {
                UploadStatus.Text = "Werkseinstellungen nicht hochgeladen";
                return;
            }

            // The serial is read here on the UI thread, because the worker must not touch the text
            // box.
            string seriennummer = Seriennummer.Text;
            // Await resumes on the UI thread, so the status text can be set directly afterwards.
            bool erfolgreich = await Task.Run(() => _model.UploadFactorySettings(daten, seriennummer));
            UploadStatus.Text = erfolgreich ? "Werkseinstellungen hochgeladen" : "Werkseinstellungen nicht hochgeladen";
        }

        #endregion
    }
}
