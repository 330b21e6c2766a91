using System.Windows;

namespace Darkpit {

    public partial class AboutBox : Window {

        public AboutBox() {
            this.InitializeComponent();
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
    }
}
