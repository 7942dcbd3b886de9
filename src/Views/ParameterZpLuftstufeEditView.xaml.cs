using System.Windows;
using System.Windows.Controls;


namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaktionslogik für ParameterZpLuftstufeEditView.xaml
    /// </summary>
    public partial class ParameterZpLuftstufeEditView : UserControl
    {

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterZpLuftstufeEditView"/> class.
        /// </summary>
        public ParameterZpLuftstufeEditView()
        {
            // Loads the XAML layout; controls declared there exist only after this call.
            InitializeComponent();
        }

        #endregion
    }
}
