/*
 * Code-behind for a single-day selection view that exposes a bindable Title string and otherwise
 * only loads its markup in the constructor. Its Title registration matches
 * ParameterZpDaySelectionView's but uses its own owner type, so the two properties are
 * independent.
 */
#region Imports

using System;
using System.Windows;

#endregion

namespace KwlInbetriebnahme.Views
{
    /// <summary>
    /// Interaktionslogik für ParameterZpSingleDaySelectionView.xaml
    /// </summary>
    public partial class ParameterZpSingleDaySelectionView
    {
        #region Class Variables

        /// <summary>
        /// UIPropertyMetadata supplies String.Empty as the default, so reading Title before any set
        /// returns an empty string rather than null.
        /// </summary>
        public static DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ParameterZpSingleDaySelectionView),
                new UIPropertyMetadata(String.Empty));

        #endregion Class Variables

        #region Properties

        #region Title

        /// <summary>
        /// Title of the control
        /// </summary>
        public string Title
        {
            get {
                // Returns the local, bound or default value as resolved by the dependency property
                // system.
                return (string)GetValue(TitleProperty);
            }
            set {
                SetValue(TitleProperty, value);
            }
        }

        #endregion

        #endregion Properties

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterZpSingleDaySelectionView"/> class.
        /// </summary>
        public ParameterZpSingleDaySelectionView () {
            // Loads the markup-defined content; without this call the control would have no child
            // elements.
            InitializeComponent();
        }

        #endregion Constructors
    }
}
