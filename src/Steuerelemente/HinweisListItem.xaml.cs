namespace KwlInbetriebnahme.Steuerelemente
{
	/// <summary>
	/// Interaction logic for HinweisListItem.xaml
	/// </summary>
	public partial class HinweisListItem
	{
		public HinweisListItem ()
		{
			// Loads the XAML layout; named elements exist only after this call.
			InitializeComponent();
		}
	}
}
