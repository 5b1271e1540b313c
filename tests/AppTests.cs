using System.Collections.Generic;
using System.Linq;
using StandIn.Platform;
using VelvoLix.QUARORIO;
using VelvoLix.QUARORIO.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

// The app and Xamarin.Forms keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelvoLix.QUARORIO.Tests
{
    public class AppTests
    {
        // Starts the app as the example does.
        static Shell Start()
        {
            Browser.Opened.Clear();
            StandInPlatform.Init();
            StandInPlatform.LoadApplication(new App());
            return Shell.Current;
        }

        static List<Element> Flyout(Shell shell) =>
            ((IShellController)shell).GenerateFlyoutGrouping().SelectMany(group => group).ToList();

        [Fact]
        public void StartsAtHomeWithTheFlyout()
        {
            var shell = Start();

            Assert.Equal("//home", shell.CurrentState.Location.ToString());
            Assert.IsType<HomePage>(shell.CurrentPage);
            Assert.Equal(new[] { "Home", "Messages", "Test Results", "Medical History", "Medications", "Medical",
                "Billing", "Appointments", "User Profile", "Locate a Clinic", "Find a Galtenex Healthcare Professional",
                "Galtenex Medical Website", "Technical Support" },
                Flyout(shell).Select(element => ((BaseShellItem)element).Title));
        }
    }
}
