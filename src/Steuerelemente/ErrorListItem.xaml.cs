/*
 * Code-behind for a list item control that adds no logic; its constructor only loads the
 * markup-defined content.
 */
using System.Windows;

namespace KwlInbetriebnahme.Steuerelemente
{
	/// <summary>
	/// Interaktionslogik für ErrorListItem.xaml
	/// </summary>
	public partial class ErrorListItem
	{
		#region Constructors

		public ErrorListItem ()
		{
			InitializeComponent();
		}

		#endregion Constructors
	}
}
