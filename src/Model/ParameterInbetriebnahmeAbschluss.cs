/*
 * Holds the data for the Inbetriebnahme completion view: the Projekt, Planer, Installateur and
 * Kunde objects, the Notizen text, the IstInbetriebnahme flag and the current view state. It does
 * no device I/O, since both device methods are empty. Setting ViewState also sets ViewStateAsInt,
 * so bindings to either form stay in step.
 */
using HERMES.Interface;
using KwlInbetriebnahme.ViewModel;
using System;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Model
{
    /// <summary>
    /// ParameterModell für den Inbetriebnahmeabschluss
    /// </summary>
    [Serializable]
    public class ParameterInbetriebnahmeAbschluss : ParameterVirtualMultiState
    {                
        public InbetriebnameProjekt Projekt { set; get; }        
        public InbetriebnamePlanerInfo Planer { set; get; }
        public InbetriebnameInstallateurInfo Installateur { set; get; }
        public InbetriebnameKundeInfo Kunde { set; get; }
        


        private string _Notizen; 
        public string Notizen
        {
            get
            {
                return this._Notizen;
            }

            set
            {
                this._Notizen = value;
                OnPropertyChanged("Notizen");
            }
        }

        private bool _IstInbetriebnahme;
        public bool IstInbetriebnahme
        {
            get
            {
                return this._IstInbetriebnahme;
            }
            set
            {
                this._IstInbetriebnahme = value;
                OnPropertyChanged("IstInbetriebnahme");
            }
        }
        private int _ViewStateAsInt;

        public int ViewStateAsInt
        {
            get { return _ViewStateAsInt; }
            set { _ViewStateAsInt = value;
            OnPropertyChanged("ViewStateAsInt");
            }
        }

        private InbetriebnahmeViewState _ViewState;

        public InbetriebnahmeViewState ViewState
        {
            get { return _ViewState; }
            set
            {
                _ViewState = value;
                // ViewStateAsInt is updated and notified before the ViewState notification, and
                // _ViewState is already set by then, so listeners of either property see both
                // values current.
                this.ViewStateAsInt = (int)value;
                OnPropertyChanged("ViewState");
            }

        } 


        /// <summary>
        /// No-op: device reads and writes leave this object unchanged.
        /// </summary>
        public override void ReadFromDevice(Device dev, Generic.ParameterCrawler crawler)
        {
        }

        public override void WriteToDevice(Device dev)
        {
        }


        /// <summary>
        /// Properties are set through their setters, so change notifications fire during
        /// construction. Setting ViewState also initialises ViewStateAsInt. Notizen starts from the
        /// NotizenIBS application setting.
        /// </summary>
        public ParameterInbetriebnahmeAbschluss()
        {
          Projekt = new InbetriebnameProjekt();
          Planer = new InbetriebnamePlanerInfo();
          Installateur = new InbetriebnameInstallateurInfo();
          Kunde = new InbetriebnameKundeInfo();
          Notizen = KwlInbetriebnahme.Properties.Settings.Default.NotizenIBS;
          ViewState = InbetriebnahmeViewState.InbetriebnahmeViewState_Auswahl;
          IstInbetriebnahme = true;
        }
    }


}
