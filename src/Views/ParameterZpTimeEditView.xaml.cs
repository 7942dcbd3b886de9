using System.Windows;
using System.Windows.Controls;


namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaktionslogik für ParameterZpTimeEditView.xaml
    /// </summary>
    public partial class ParameterZpTimeEditView : UserControl
    {

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterZpTimeEditView"/> class.
        /// </summary>
        public ParameterZpTimeEditView()
        {
            // Loads the XAML layout; named elements are null before this call.
            InitializeComponent();
        }

        #endregion

    }
}
