using System.IO;
using System.Windows;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;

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

        /// <summary>
        /// Arguments: the definitions (a folder of XML files or a definitions package), the unit to
        /// connect and, optionally, a folder of manuals.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (e.Args.Length < 2)
            {
                MessageBox.Show("Aufruf: KwlInbetriebnahme.exe <Definitionen> <Gerät> [<Anleitungen>]");
                Shutdown();
                return;
            }

            var model = Directory.Exists(e.Args[0]) ? Model.Model.ReadFromDir(e.Args[0]) : Model.Model.ReadFromFile(e.Args[0]);
            if (e.Args.Length > 2)
            {
                Model.Model.AddDokumentationParameter(model, e.Args[2]);
            }

            var paraInterface = new HERMESParaInterface();
            var device = paraInterface.Connect(e.Args[1]);
            model.ConnectedDeviceSerial = new KwlSerial(device.Parameters[94].RawValue());
            model.OnDeviceConnectionLost += (sender, args) => Dispatcher.Invoke(() =>
            {
                MessageBox.Show("Die Verbindung zum Gerät ist getrennt.");
                Shutdown();
            });
            model.Initialize(paraInterface, device);

            new MainWindow(model).Show();
        }
    }
}
