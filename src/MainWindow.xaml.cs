/*
 * Installer window whose close asks for confirmation.
 */
using System.Windows;

namespace FenroTor.UI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Yes stops the dispatcher, ending Dispatcher.Run in the bootstrapper's Run so the engine
        /// quits; No sets Cancel and the window stays open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MessageBoxResult Result = MessageBox.Show("Cancel?", "Cancel", MessageBoxButton.YesNo);
            if (Result == MessageBoxResult.Yes)
            {
                CustomBootstrapperApplication.Dispatcher.InvokeShutdown();
            }
            else
            {
                e.Cancel = true;
            }
        }
    }
}
