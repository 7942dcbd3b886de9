using System.Windows;
using System.Windows.Controls;
using HERMES.Interface.Services;
using Ioc = HERMES.Interface.Services.Ioc;

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaktionslogik für ParameterZpShowView.xaml
    /// </summary>
    public partial class ParameterZpShowView : UserControl
    {

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterZpShowView"/> class.
        /// </summary>
        public ParameterZpShowView()
        {
            // Loads the XAML layout; content and bindings come from the markup, not from code
            // here.
            InitializeComponent();
        }

        #endregion
    }
}
