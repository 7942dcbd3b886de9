/*
 * Base for device parameter entries that carry ids, a raw text value and three flags (visible,
 * enabled, enabled style), and raise PropertyChanged so bound views refresh. Subclasses supply
 * Name and Value; Value is re-announced each time RawValue is set, so it can be derived from it.
 * ReadFromDevice does nothing here; an override can fill RawValue through ReadRawValue from a
 * ParameterCrawler. WriteToDevice then sends RawValue back to the device parameter at ParaId and
 * SubId. The XmlInclude list tells XmlSerializer which derived types may appear where a
 * ParameterBase is declared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Windows;
using KwlInbetriebnahme.Generic;

namespace KwlInbetriebnahme.Model
{
    // XmlSerializer only writes or reads a derived object through a ParameterBase reference if its
    // type is listed here, so a new subclass used that way needs its own XmlInclude line.
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterHomeLeftGroup))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterHomeRightGroup))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterGroup))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterVirtualGroup))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterGroupWithEnterMsgIfDisabled))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterGroupWithMsgAndAction))]

    [System.Xml.Serialization.XmlInclude(typeof(EditableParameterBase))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterBase))]

    [System.Xml.Serialization.XmlInclude(typeof(ParameterBinary))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterMultiState))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterMultiStateWithEnterMsg))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterMultiStateWithConfirmation))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterVirtualMultiState))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterVirtualMultiStateBetriebsart))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterVirtualMultiStateWithConfirmation))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterVirtualFloat))]

    [System.Xml.Serialization.XmlInclude(typeof(ParameterDataset))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterSchalttest))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterCodeInput))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterEnOceanAnlernmodus))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterEnOceanDeviceEdit))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterTime))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterDate))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterIpAdr))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterFloat))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterString))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterFloatWithMinMaxDependency))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleEdit))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleZoneEdit))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleShow))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleZoneShow))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterScheduleCopy))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterInbetriebnahmeAbschluss))]
    [System.Xml.Serialization.XmlInclude(typeof(ParameterSingleError))]


    [System.Xml.Serialization.XmlInclude(typeof(RootParameter))]

    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterFloat))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterMultiState))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterIpSubnet))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterString))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterVersion))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterVirtual))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterHinweis))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterError))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterDatumUhrzeit))]
    [System.Xml.Serialization.XmlInclude(typeof(ReadOnlyParameterEnOceanDeviceStatus))]

    [System.Xml.Serialization.XmlInclude(typeof(ParameterWlanSsidSelect))]


    public abstract class ParameterBase : INotifyPropertyChanged
    {
        // The three dependency lists are only stored and announced in this class; nothing here
        // evaluates them or sets the matching flags from them.
        protected List<ParameterVisibilityDependency> _visibilityDependency;
        protected List<ParameterVisibilityDependency> _enabledDependency;
        protected List<ParameterVisibilityDependency> _enabledStyleDependency;
        // All three flags start false, so a new parameter is hidden, disabled and not in enabled
        // style until something sets them.
        protected bool isElementVisible = false;
        protected bool isElementEnabled = false;
        protected bool isElementEnabledStyle = false;
        private string _rawValue;

        #region Member

        public bool ExcludedFromProtocoll { get; set; }
        public bool ValueVisibleIfDisabled { get; set; }
        public ushort ParaId { get; set; }
        public ushort SubId { get; set; }
        // When above zero, ReadRawValue reads sub-indexes 0 to SubIdCount-1 and ignores SubId; at
        // zero, only SubId is read.
        public ushort SubIdCount { get; set; }
        public ushort GroupId { get; set; }
        public ushort BaseGroupId { get; set; }
        public ushort SortIndex { get; set; }
        public bool IsVirtualGroup { get; set; }

        public abstract string Name { get; set; }

        // Value has no backing field here, which is why the RawValue setter also raises a change
        // for "Value".
        public abstract string Value { get; }

        public string RawValue
        {
            get { return _rawValue; }
            set
            {
                // Unlike the other setters there is no equality check: every assignment raises
                // both events, even if the string is unchanged.
                _rawValue = value;
                OnPropertyChanged("RawValue");
                OnPropertyChanged("Value");
            }
        }
        #endregion

        #region Methods
        // The handler is copied to a local first so that a subscriber removed between the null
        // check and the call cannot leave a null delegate to invoke.
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region Visibility/Enabled Handling

        public List<ParameterVisibilityDependency> VisibilityDependency
        {
            get { return _visibilityDependency; }
            set
            {
                // The comparison is by list reference: assigning the same list again raises
                // nothing, and adding to or removing from the current list in place raises nothing
                // either.
                if (_visibilityDependency != value)
                {
                    _visibilityDependency = value;
                    // IsElementVisible is announced although the flag itself is not changed here,
                    // so bindings re-read it after the dependency list is replaced.
                    OnPropertyChanged("IsElementVisible");
                    OnPropertyChanged("VisibilityDependency");
                }
            }
        }

        public List<ParameterVisibilityDependency> EnabledDependency
        {
            get { return _enabledDependency; }
            set
            {
                if (_enabledDependency != value)
                {
                    _enabledDependency = value;
                    OnPropertyChanged("IsElementEnabled");
                    OnPropertyChanged("EnabledDependency");
                }
            }
        }

        public List<ParameterVisibilityDependency> EnabledStyleDependency
        {
            get { return _enabledStyleDependency; }
            set
            {
                if (_enabledStyleDependency != value)
                {
                    _enabledStyleDependency = value;
                    OnPropertyChanged("IsElementEnabledStyle");
                    OnPropertyChanged("EnabledStyleDependency");
                }
            }
        }


        public bool IsElementVisible
        {
            get
            {
                return isElementVisible;
            }
            set
            {
                if (isElementVisible != value)
                {
                    isElementVisible = value;
                    OnPropertyChanged("IsElementVisible");
                    // Setting the flag also re-announces VisibilityDependency, so views bound to
                    // the list refresh too; the enabled setters below announce only their own
                    // flag.
                    OnPropertyChanged("VisibilityDependency");
                }
            }
        }

        public bool IsElementEnabled
        {
            get
            {
                return isElementEnabled;
            }
            set
            {
                if (isElementEnabled != value)
                {
                    isElementEnabled = value;
                    OnPropertyChanged("IsElementEnabled");
                }
            }
        }

        public bool IsElementEnabledStyle
        {
            get
            {
                return isElementEnabledStyle;
            }
            set
            {
                if (isElementEnabledStyle != value)
                {
                    isElementEnabledStyle = value;
                    OnPropertyChanged("IsElementEnabledStyle");
                }
            }
        }

        #endregion

        // Default does nothing, so RawValue stays as it is unless a subclass overrides this.
        public virtual void ReadFromDevice(HERMES.Interface.Device dev, ParameterCrawler crawler)
        {
        }

        /// <summary>
        /// The raw text from the crawler: with sub-IDs all of them joined by "|", otherwise the
        /// single SubId.
        /// </summary>
        protected string ReadRawValue(ParameterCrawler crawler)
        {
            string val = "";
            // Example: SubIdCount 3 with sub values "a", "b", "c" gives "a|b|c"; with SubIdCount 0
            // and SubId 2 the result is just the single value read at sub-index 2.
            if (SubIdCount > 0)
            {
                for (ushort i = 0; i < SubIdCount; i++)
                {
                    // The separator goes before every entry except the first, so there is no
                    // leading or trailing "|".
                    if (i != 0) val += "|";
                    val += crawler.RawValue(ParaId, i);
                }
            }
            else
            {
                val = crawler.RawValue(ParaId, SubId);
            }
            return val;
        }

        public virtual void WriteToDevice(HERMES.Interface.Device dev)
        {
            // The whole RawValue goes out in one write at SubId; the base does not split a
            // "|"-joined value back into sub-indexes.
            dev.Parameters[ParaId].WriteToDevice(RawValue, SubId);
        }

        // The base knows no named properties and returns null for every name; subclasses override
        // to answer specific ones.
        public virtual object GetProperty(string Property)
        {
            return null;
        }

        // The empty public constructor lets derived types chain to it without arguments, as
        // XmlSerializer needs when it creates them.
        public ParameterBase()
        {
        }

        public ParameterBase ShallowCopy()
        {
            // MemberwiseClone copies fields as they are: the copy shares the same dependency
            // lists, and the event field is copied too, so the copy's changes notify the
            // original's subscribers.
            return (ParameterBase)this.MemberwiseClone();
        }

    }
}
