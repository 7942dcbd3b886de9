/*
 * Gives a list item control one bindable string, DisplayText, so markup or data bindings can
 * supply text to it. The value lives in the dependency property system rather than in a field.
 */
using System.Windows;

namespace KwlInbetriebnahme.Steuerelemente
{
	/// <summary>
	/// Interaction logic for HomeLeftListItem.xaml
	/// </summary>
	public partial class HomeLeftListItem
	{
		#region Class variables

		/// <summary>
		/// Registered without metadata, so DisplayText reads as null until something sets it. The
		/// name "DisplayText" must stay in step with the wrapper property for bindings to resolve.
		/// </summary>
		public static DependencyProperty DisplayTextProperty = DependencyProperty.Register ("DisplayText", typeof (string), typeof (HomeLeftListItem));

		#endregion Class variables

		#region Properties

		#region DisplayText

		public string DisplayText
		{
			get { return (string) GetValue (DisplayTextProperty); }
			set { SetValue (DisplayTextProperty, value); }
		}

		#endregion DisplayText

		#endregion Properties

		#region Constructors

		public HomeLeftListItem ()
		{
			InitializeComponent();
		}

		#endregion Constructors
	}
}
