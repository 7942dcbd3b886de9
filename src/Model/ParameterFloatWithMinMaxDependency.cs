/*
 * A float parameter whose allowed range is read from other device parameters instead of being
 * fixed. ReadFromDevice first loads both bounds from the configured ParaId/SubId pairs through the
 * crawler, then reads its own raw value. The IDataErrorInfo indexer checks InputValue against
 * those bounds, stores accepted input in RawValue and toggles IsOkButtonEnabled. Because the
 * interface is listed again on this class, its explicit members here replace ParameterFloat's when
 * called through IDataErrorInfo.
 */
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using System;
using System.ComponentModel;
using System.Windows;

namespace KwlInbetriebnahme.Model
{
    [Serializable]
    public class ParameterFloatWithMinMaxDependency : ParameterFloat, System.ComponentModel.IDataErrorInfo
    {

        public ushort MaxValueSourceParaId { get; set; }
        public ushort MaxValueSourceSubId { get; set; }
        public ushort MinValueSourceParaId { get; set; }
        public ushort MinValueSourceSubId { get; set; }

        public override float MinValue { get; set; }
        public override float MaxValue { get; set; }


        public override void ReadFromDevice(Device dev, Generic.ParameterCrawler crawler)
        {
            float minvalue;
            float maxvalue;
            // A failed parse leaves 0; e.g. an unreadable maximum gives MaxValue 0, so every
            // positive input then fails validation.
            float.TryParse(crawler.RawValue(this.MaxValueSourceParaId, this.MaxValueSourceSubId), out maxvalue);
            float.TryParse(crawler.RawValue(this.MinValueSourceParaId, this.MinValueSourceSubId), out minvalue);
            this.MinValue = minvalue;
            this.MaxValue = maxvalue;

            // Bounds are set before the raw value, so a later validation already sees the new
            // range.
            string val = ReadRawValue(crawler);
            if (System.Windows.Application.Current != null)
            {
                // RawValue is assigned on the UI thread through the dispatcher. Without a WPF
                // Application the bounds still change but RawValue does not.
                Application.Current.Dispatcher.Invoke(new Func<string>(() => RawValue = val));
            }
        }

        /// <summary>
        /// Gibt den im Parameterzugehoerigen RawValue im String-Format zurueck
        /// </summary>
        public override string Value
        {
            get
            {
                // When the element is not enabled, the input text is cleared and nothing is shown.
                if (!isElementEnabledStyle)
                {
                    InputValue = "";
                    return "";
                }
                // HeatingValue.... 
                float rawval = 0;
                // Unparsable raw text is treated as 0.
                float.TryParse(RawValue, out rawval);
                // Input text is the value itself, so validating it keeps the fraction.
                this.InputValue = rawval.ToString();
                return string.Format(this.Format, rawval);
            }
        }



        #region Input-Value

        // fuer die Validierung im Window
        string System.ComponentModel.IDataErrorInfo.this[string propertyName]
        {
            get
            {
                // Validieren des entsprechenden Properties
                if (propertyName == "InputValue")
                {
                    // Checks run in the order parse, minimum, maximum, and the first failure
                    // disables OK and returns the error text. Bounds are inclusive: with MinValue
                    // 10 and MaxValue 30, "30" passes while "30.1" and "9.9" fail.
                    float tempNumber = 0;
                    // validate parsable
                    if (!float.TryParse(this.InputValue, out tempNumber) )
                    {
                        IsOkButtonEnabled = false;
                        return "Défaut";
                    }
                    // validate min
                    if (tempNumber < this.MinValue)
                    {
                        IsOkButtonEnabled = false;
                        return "Défaut";
                    }
                    // validate max
                    if (tempNumber > this.MaxValue)
                    {
                        IsOkButtonEnabled = false;
                        return "Défaut";
                    }
                    // Accepted input is committed here inside the validation getter, so RawValue
                    // changes as soon as the binding validates, before any OK click.
                    this.RawValue = tempNumber.ToString();
                    IsOkButtonEnabled = true;
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Enables HELP Window Local OK Button
        /// </summary>
        private bool _isOkButtonEnabled = true;
        /// <summary>
        /// Hides ParameterFloat's property and uses this class's own backing field, which the
        /// indexer and GetProperty here also read and write.
        /// </summary>
        public bool IsOkButtonEnabled
        {
            get
            {
                return _isOkButtonEnabled;
            }
            set
            {
                // Notifies only on an actual change.
                if (_isOkButtonEnabled != value)
                {
                    _isOkButtonEnabled = value;
                    OnPropertyChanged("IsOkButtonEnabled");
                }
            }
        }

        #region Handling for OK Buttons

        /// <summary>
        /// Needed to get Properties out of the Class
        /// </summary>
        /// <param name="Property">Stringname in der Funktion</param>
        /// <returns>Return of the Property</returns>
        public override object GetProperty(string Property)
        {
            // Only the key "IsLocalOkButtonVisible" is answered, with the OK enabled flag; any
            // other key yields null.
            if (Property == "IsLocalOkButtonVisible")
            {
                return this._isOkButtonEnabled;
            }
            return null;
        }

        // fuer die Validierung im Window
        string System.ComponentModel.IDataErrorInfo.Error
        {
            // Always null; errors are reported only per property through the indexer.
            get
            {
                // this property is not used
                return null;
            }
        }
        #endregion
        #endregion
    }
}
