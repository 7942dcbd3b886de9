using System.Windows;
using System.Windows.Controls;
using HERMES.Interface.Services;
using Ioc = HERMES.Interface.Services.Ioc;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaktionslogik für ParameterZpEditView.xaml
    /// </summary>
    public partial class ParameterZpEditView : UserControl
    {

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterZpEditView"/> class.
        /// </summary>
        public ParameterZpEditView()
        {
            // Loads the XAML layout; named elements are usable only after this call.
            InitializeComponent();
        }

        #endregion
    }
}
