/*
 * Code-behind for a parameter view with one bindable string, DynamicText, that is registered in
 * the static constructor instead of in a field initializer.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
	/// <summary>
	/// Interaktionslogik für ParameterZpTimeView.xaml
	/// </summary>
	public partial class ParameterZpTimeView
    {
		#region Class Variables

		public static readonly DependencyProperty DynamicTextProperty;

		/// <summary>
		/// Runs once before the type is first used, so DynamicTextProperty is assigned before any
		/// instance constructor or wrapper call reaches it.
		/// </summary>
		static ParameterZpTimeView()
		{
			// The metadata has no change callback, so setting DynamicText triggers nothing in this
			// class. No default is given, so the value stays null until something sets it.
			var dpm = new FrameworkPropertyMetadata {PropertyChangedCallback = null};
			DynamicTextProperty = DependencyProperty.Register ("DynamicText", typeof(string), typeof(ParameterZpTimeView), dpm);
		}

		#endregion Class Variables

		public string DynamicText
		{
			get
			{
				return (string) GetValue (DynamicTextProperty);
			}
			set
			{
				SetValue (DynamicTextProperty, value);
			}
		}
        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterZpTimeView"/> class.
        /// </summary>
        public ParameterZpTimeView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
