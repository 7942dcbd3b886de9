using System.Windows;
using System.Windows.Controls;


namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaktionslogik für ParameterVirtualMultiStateEditView.xaml
    /// </summary>
    public partial class ParameterVirtualMultiStateEditView : UserControl
    {

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterVirtualMultiStateEditView"/> class.
        /// </summary>
        public ParameterVirtualMultiStateEditView()
        {
            // Loads the XAML layout; named elements exist only after this call.
            InitializeComponent();
        }

        #endregion
    }
}
