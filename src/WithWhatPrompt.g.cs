using System.Windows;

namespace Darkpit {

    public partial class WithWhatPrompt : Window {

        public WithWhatPrompt() {
            this.InitializeComponent();
            this.textBoxResponse.Focus();
        }

        public string Response {
            get {
                return this.textBoxResponse.Text;
            }
        }

        public string PromptText {
            set {
                this.labelWithWhat.Content = value;
            }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
    }
}
