using System.Windows;
using System.Windows.Controls;
using HERMES.Interface.Services;
using Ioc = HERMES.Interface.Services.Ioc;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaktionslogik für ParameterTimeEditView.xaml
    /// </summary>
    public partial class ParameterTimeEditView : UserControl
    {

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterTimeEditView"/> class.
        /// </summary>
        public ParameterTimeEditView()
        {
            // Loads the XAML layout; named elements exist only after this call.
            InitializeComponent();
        }

        #endregion
    }
}
