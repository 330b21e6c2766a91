using System.Windows;
using System.Windows.Controls;

namespace Darkpit {

    public partial class MainWindow : Window {

        public MainWindow() {
            this.InitializeComponent();
            mainUserControl1.owner = this;
        }

        public void EnableSaveGameMenuItem(bool enable) {
            MenuItem fileMenuItem = this.menu1.Items[0] as MenuItem;
            if( fileMenuItem != null ) {
                MenuItem saveMenuItem = fileMenuItem.Items[0] as MenuItem;
                if( saveMenuItem != null ) {
                    saveMenuItem.IsEnabled = enable;
                }
            }
        }

        private void SaveMenuItem_Click(object sender, RoutedEventArgs e) {
            mainUserControl1.verb_save();
        }

        private void LoadMenuItem_Click(object sender, RoutedEventArgs e) {
            mainUserControl1.LoadGame();
        }

        private void DebugModeMenuItem_Click(object sender, RoutedEventArgs e) {
            MenuItem item = sender as MenuItem;
            if( item != null ) {
                bool state = item.IsChecked;
                item.IsChecked = ! state;
                mainUserControl1.DebugMode = ! state;
            }
        }

        private void ExitMenuItem_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void AboutMenuItem_Click(object sender, RoutedEventArgs e) {
            AboutBox about = new AboutBox();
            about.ShowDialog();
        }
    }
}
