#region Imports

using System;
using System.Windows;

#endregion

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaktionslogik für ParameterZpDaySelectionView.xaml
    /// </summary>
    public partial class ParameterZpDaySelectionView
    {
        #region Class variables

        /// <summary>
        /// Registered under the name "Title", which must match the CLR wrapper for bindings to work.
        /// Default is an empty string.
        /// </summary>
        public static DependencyProperty TitleProperty =
            DependencyProperty.Register ("Title", typeof(string), typeof(ParameterZpDaySelectionView),
                new UIPropertyMetadata(String.Empty));

        #endregion Class variables

        #region Properties

        #region Title

        /// <summary>
        /// Title of the control
        /// </summary>
        public string Title {
            get {
                return (string)GetValue(TitleProperty);
            }
            // WPF bindings and XAML call SetValue directly, bypassing this setter, so extra logic
            // placed here would not always run.
            set {
                SetValue(TitleProperty, value);
            }
        }

        #endregion Title

        #endregion Properties

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterZpDaySelectionView"/> class.
        /// </summary>
        public ParameterZpDaySelectionView () {
            // Loads the XAML; named elements exist only after this call.
            InitializeComponent();
        }
        #endregion Constructors
    }
}
