using System.Windows;

namespace KwlInbetriebnahme
{
    /// <summary>
    /// Interaktionslogik für App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The running application, whose resources hold the texts the model looks up.
        /// </summary>
        public static App Instance { get; private set; }

        public App()
        {
            Instance = this;
        }
    }
}
