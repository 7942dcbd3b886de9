/*
 * Code-behind for a parameter value view with the same item-index and enabled-style dependency
 * properties as ParameterSchalttestValueView. It also has a read-only Teststring property, which
 * is a plain CLR property rather than a dependency property.
 */
using System.Windows;
using System.Windows.Controls;

namespace KwlInbetriebnahme.Steuerelemente
{
	/// <summary>
	/// Interaktionslogik für ParameterVirtualValueView.xaml
	/// </summary>
	public partial class ParameterVirtualValueView
	{
		#region Class Variables

		/// <summary>
		/// The owner type is this class, so this registration is separate from the identically
		/// named one on ParameterSchalttestValueView. Registering the same name twice for one owner
		/// would throw.
		/// </summary>
		public static readonly DependencyProperty ItemIndexProperty = DependencyProperty.Register ("ItemIndex", typeof(int), typeof(ParameterVirtualValueView));
		
		public static readonly DependencyProperty EnabledStyleProperty = DependencyProperty.Register ("EnabledStyle", typeof(bool), typeof(ParameterVirtualValueView));

        #endregion Class Variables
        #region Properties

        /// <summary>
        /// Always returns the same constant text. It raises no change notification, so a binding to
        /// it never sees a different value.
        /// </summary>
        public string Teststring
        {
            get { return "test"; }
        }

		public int ItemIndex {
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
        /// Initializes a new instance of the <see cref="ParameterVirtualValueView"/> class.
        /// </summary>
        public ParameterVirtualValueView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
