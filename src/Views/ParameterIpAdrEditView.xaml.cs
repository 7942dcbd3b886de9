using System.Windows;
using System.Windows.Controls;
using HERMES.Interface.Services;
using Ioc = HERMES.Interface.Services.Ioc;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaktionslogik für ParameterIpAdrEditView.xaml
    /// </summary>
    public partial class ParameterIpAdrEditView : UserControl
    {

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterIpAdrEditView"/> class.
        /// </summary>
        public ParameterIpAdrEditView()
        {
            // Loads the XAML layout; named elements exist only after this call.
            InitializeComponent();
        }

        #endregion
    }
}
