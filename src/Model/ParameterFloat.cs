using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using System;
using System.ComponentModel;

namespace KwlInbetriebnahme.Model
{
    /// <summary>
    /// Default-ParameterModell, das bearbeitet werden kann
    /// </summary>
    [Serializable]
    public class ParameterFloat : EditableParameterBase, System.ComponentModel.IDataErrorInfo
    {
        public override string Name { get; set; }

        public string Format { get; set; }
        /// <summary>
        /// Gibt den im Parameterzugehoerigen RawValue im String-Format zurueck
        /// </summary>
        public override string Value
        {
            get
            {
                if (!isElementEnabledStyle)
                {
                    InputValue = "";
                    return "";
                }
                // HeatingValue.... 
                float rawval = 0;
                // An unparsable RawValue shows as 0 in the format.
                float.TryParse(RawValue, out rawval);
                // Input text is the value itself, so validating it keeps the fraction.
                this.InputValue = rawval.ToString();
                return string.Format(this.Format, rawval);
            }         
               
        }

        #region Input-Value

        public string InputValue { get; set; }

        // fuer die Validierung im Window
        string System.ComponentModel.IDataErrorInfo.this[string propertyName]
        {
            get
            {
                // Validieren des entsprechenden Properties
                if (propertyName == "InputValue")
                {
                    float tempNumber = 0;
                    // validate parsable
                    if (!float.TryParse(this.InputValue, out tempNumber))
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
        public bool IsOkButtonEnabled
        {
            get
            {
                return _isOkButtonEnabled;
            }
            set
            {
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
            // The "IsLocalOkButtonVisible" key returns the enabled flag.
            if (Property == "IsLocalOkButtonVisible")
            {
                return this._isOkButtonEnabled;
            }
            return null;
        }

        // fuer die Validierung im Window
        string System.ComponentModel.IDataErrorInfo.Error
        {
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
