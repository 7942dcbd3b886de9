using System.Windows;
using System.Windows.Controls;


namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaktionslogik für ParameterMultiStateEditView.xaml
    /// </summary>
    public partial class ParameterMultiStateEditView : UserControl
    {

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterMultiStateEditView"/> class.
        /// </summary>
        public ParameterMultiStateEditView()
        {
            // Loads the XAML layout; named elements are null before this call.
            InitializeComponent();
        }

        #endregion
    }
}
