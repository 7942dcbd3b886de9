/*
 * Code-behind for a parameter value view that adds two bindable dependency properties, an integer
 * item index and a boolean enabled-style flag, for its markup or parent to bind against. Both
 * values are stored through GetValue and SetValue, so bindings, styles and triggers can set them.
 */
using System.Windows;

namespace KwlInbetriebnahme.Steuerelemente
{
	/// <summary>
	/// Interaktionslogik für ParameterSchalttestValueView.xaml
	/// </summary>
	public partial class ParameterSchalttestValueView
	{
		#region Class Variables

		/// <summary>
		/// No metadata is given, so ItemIndex defaults to 0 until a binding or setter supplies a
		/// value.
		/// </summary>
		public static readonly DependencyProperty ItemIndexProperty = DependencyProperty.Register ("ItemIndex", typeof(int), typeof(ParameterSchalttestValueView));
		
		/// <summary>
		/// Defaults to false. Bindings set the value through SetValue directly and bypass the CLR
		/// wrapper below, so code added to that setter would not run for them.
		/// </summary>
		public static readonly DependencyProperty EnabledStyleProperty = DependencyProperty.Register ("EnabledStyle", typeof(bool), typeof(ParameterSchalttestValueView));

        #endregion Class Variables
        #region Properties

		public int ItemIndex 
        {
			get { return (int)GetValue (ItemIndexProperty); }
			set { SetValue (ItemIndexProperty, value); }
		}

		public bool EnabledStyle
		{
			get { return (bool)GetValue (EnabledStyleProperty); }
			set { SetValue (EnabledStyleProperty, value); }
		}

		#endregion Properties

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSchalttestValueView"/> class.
        /// </summary>
        public ParameterSchalttestValueView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
