/*
 * Backs a home page of buttons whose click handlers either move the app's Shell to an absolute
 * route under portal or pass a web address to BrowserUtil.OpenAsync. The page keeps no state of
 * its own, and each handler just awaits its one call.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using VelvoLix.QUARORIO.Views;
using Xamarin.Forms.Xaml;
using VelvoLix.QUARORIO.Util;


namespace VelvoLix.QUARORIO.Views
{
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            // Builds the controls declared in the page's XAML; none of them exist until this runs.
            InitializeComponent();
        }

        private async void Appointments_Clicked(object sender, EventArgs e)
        {            
            // A route that starts with // is absolute in Shell, so the appointments page replaces
            // the current navigation stack instead of being pushed onto it.
            await Shell.Current.GoToAsync("//portal/appointments/scheduleappointment");
        }

        private async void FindProvider_Clicked(object sender, EventArgs e)
        {            
           // This handler, Locations and Website pass a full web address to BrowserUtil instead of
           // a Shell route.
           await BrowserUtil.OpenAsync("https://clinic.example/healthcare-professionals/");
        }

        private async void Locations_Clicked(object sender, EventArgs e)
        {            
           await BrowserUtil.OpenAsync("https://clinic.example/locations/");
        }

        private async void TestResults_Clicked(object sender, EventArgs e)
        {            
            await Shell.Current.GoToAsync("//portal/medical/testresults");
        }

        private async void Medications_Clicked(object sender, EventArgs e)
        {            
            await Shell.Current.GoToAsync("//portal/medications/medications");
        }

        private async void UserSettings_Clicked(object sender, EventArgs e)
        {            
            await Shell.Current.GoToAsync("//portal/profile/userprofile");
        }

        private async void Statements_Clicked(object sender, EventArgs e)
        {            
           await Shell.Current.GoToAsync("//portal/billing/viewstatements");
        }        

        private async void Website_Clicked(object sender, EventArgs e)
        {
            await BrowserUtil.OpenAsync("https://clinic.example");
        }

        private async void Messages_Clicked(object sender, EventArgs e)
        {            
           // The route string must match one the Shell knows, or GoToAsync fails at run time.
           await Shell.Current.GoToAsync("//portal/messages/inbox");
        }
    }
}
