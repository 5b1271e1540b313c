using Xamarin.Forms;

namespace VelvoLix.QUARORIO
{
    /// <summary>
    /// The application that a platform head hands to LoadApplication; it opens the Shell.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new AppShell();
        }
    }
}
