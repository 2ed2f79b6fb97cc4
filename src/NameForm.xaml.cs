using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace CarRacing {
    public partial class NameForm : PhoneApplicationPage {
        public NameForm() {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            // The typed name is escaped into the query string, so GamePage reads it back whole from
            // the "name" parameter, & and # included.
            NavigationService.Navigate(new Uri(String.Format("/GamePage.xaml?name={0}", Uri.EscapeDataString(PlayerName.Text)), UriKind.Relative));
        }

        protected override void OnNavigatedTo(NavigationEventArgs e) {
            base.OnNavigatedTo(e);
            // Coming back here from the game page skips the name form and continues back past it.
            if(e.NavigationMode == System.Windows.Navigation.NavigationMode.Back)
                NavigationService.GoBack();  
        }
    }
}
