using System.Windows;
using System.Windows.Controls;
using HERMES.Interface.Services;
using Ioc = HERMES.Interface.Services.Ioc;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaktionslogik für ParameterDateEditView.xaml
    /// </summary>
    public partial class ParameterDateEditView : UserControl
    {

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterDateEditView"/> class.
        /// </summary>
        public ParameterDateEditView()
        {
            // Loads the XAML layout; named elements exist only after this call.
            InitializeComponent();
        }

        #endregion
    }
}
