using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using StandIn.Platform;
using VelvoLix.QUARORIO.Util;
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
            // Browser.Opened is static and keeps growing across starts, so it is cleared here;
            // later facts assert the exact list or a Single entry.
            Browser.Opened.Clear();
            StandInPlatform.Init();
            StandInPlatform.LoadApplication(new App());
            // Returns the Shell of the App just loaded, so a test never holds a shell from an
            // earlier start.
            return Shell.Current;
        }

        /// <summary>
        /// Base of every expected in-portal address; for example "/billing/paybill" becomes Portal
        /// + "/billing/paybill".
        /// </summary>
        const string Portal = "https://portal.example/patientportal.site";

        /// <summary>
        /// Flattens the flyout groups into one list in display order, so titles can be compared
        /// against a single array.
        /// </summary>
        static List<Element> Flyout(Shell shell) =>
            ((IShellController)shell).GenerateFlyoutGrouping().SelectMany(group => group).ToList();

        /// <summary>
        /// Single throws if no flyout entry has the title or if two do, so a renamed or duplicated
        /// entry fails the test here.
        /// </summary>
        static void Choose(Shell shell, string title) =>
            ((IShellController)shell).OnFlyoutItemSelected(Flyout(shell).Single(element => ((BaseShellItem)element).Title == title));

        // Taps the home tile whose label reads the text.
        static void Tap(Shell shell, string text)
        {
            // The cast fails unless the current page is the HomePage; the tile is the one
            // StackLayout that directly holds a Label with the text, and Single requires exactly
            // one such layout and one recognizer.
            var tile = ((HomePage)shell.CurrentPage).Descendants().OfType<StackLayout>()
                .Single(layout => layout.Children.OfType<Label>().Any(label => label.Text == text));
            ((TapGestureRecognizer)tile.GestureRecognizers.Single()).SendTapped(tile);
        }

        /// <summary>
        /// The web view is reached as the content of the ContentPresenter named placeHolder; the
        /// cast throws if that presenter holds anything else.
        /// </summary>
        static WebView WebViewOf(Page page) => (WebView)page.FindByName<ContentPresenter>("placeHolder").Content;

        /// <summary>
        /// Relies on the source being a UrlWebViewSource, which is what assigning a string to
        /// WebView.Source produces.
        /// </summary>
        static string Shown(Page page) => ((UrlWebViewSource)WebViewOf(page).Source).Url;

        static void AssertLoading(Page page, bool loading)
        {
            // Loading means the spinner is running and visible while the web view is hidden; not
            // loading is the exact reverse.
            var spinner = page.FindByName<ActivityIndicator>("loadingIndicator");
            Assert.Equal(loading, spinner.IsRunning);
            Assert.Equal(loading, spinner.IsVisible);
            Assert.Equal(!loading, WebViewOf(page).IsVisible);
        }

        // Opens Messages from home and returns its page, loaded.
        static Page OpenMessages()
        {
            var shell = Start();
            Tap(shell, "Messages");
            return shell.CurrentPage;
        }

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

        [Fact]
        public void HomeTilesOpenTheirPortalSections()
        {
            // Each entry is the tile label, the Shell location it reaches and the path appended to
            // Portal. The two can differ: the Medications tile lands on
            // //portal/medications/medications but shows /medical/medications.
            var tiles = new[]
            {
                ("Messages", "//portal/messages/inbox", "/messages/inbox"),
                ("Appointments", "//portal/appointments/scheduleappointment", "/appointments/scheduleappointment"),
                ("View Test Results", "//portal/medical/testresults", "/medical/testresults"),
                ("User Settings", "//portal/profile/userprofile", "/profile/userprofile"),
                ("Medications", "//portal/medications/medications", "/medical/medications"),
                ("Statements", "//portal/billing/viewstatements", "/billing/viewstatements"),
            };
            foreach (var (tile, location, path) in tiles)
            {
                // Restarted inside the loop so each tile is tapped from home rather than from the
                // previous portal page.
                var shell = Start();
                Tap(shell, tile);

                Assert.Equal(location, shell.CurrentState.Location.ToString());
                Assert.IsType<PortalWeb>(shell.CurrentPage);
                Assert.Equal(Portal + path, Shown(shell.CurrentPage));
            }
        }

        [Fact]
        public void FlyoutSectionShowsItsPage()
        {
            var shell = Start();
            Choose(shell, "Billing");

            // The flyout's Billing entry lands on paybill, whereas the Statements tile reaches
            // viewstatements.
            Assert.Equal("//portal/billing/paybill", shell.CurrentState.Location.ToString());
            Assert.Equal(Portal + "/billing/paybill", Shown(shell.CurrentPage));
        }

        [Fact]
        public void OutsideSitesOpenInTheBrowser()
        {
            var shell = Start();
            Tap(shell, "Find a Healthcare Professional");
            Tap(shell, "Locations");
            Tap(shell, "Example Clinic Website");
            foreach (var link in new[] { "Locate a Clinic", "Find a Galtenex Healthcare Professional", "Galtenex Medical Website", "Technical Support" })
                Choose(shell, link);

            // Three tile taps followed by four flyout choices give seven addresses in that order;
            // Locate a Clinic repeats the Locations tile address.
            Assert.Equal(new[] { "https://clinic.example/healthcare-professionals/", "https://clinic.example/locations/",
                "https://clinic.example", "https://clinic.example/locations/", "https://clinic.example/healthcare-professionals/",
                "http://www.clinic.example", "https://portal.clinic.example/TelletorPortal.Site/Home/ReportProblem" },
                Browser.Opened.Select(opened => opened.Key));
            Assert.All(Browser.Opened.Select(opened => opened.Value), options =>
            {
                Assert.Equal(BrowserLaunchMode.SystemPreferred, options.LaunchMode);
                // Every launch must use the same toolbar colour, ARGB 255, 37, 0, 96, with white
                // controls.
                Assert.Equal(System.Drawing.Color.FromArgb(255, 37, 0, 96), options.PreferredToolbarColor);
                Assert.Equal(System.Drawing.Color.White, options.PreferredControlColor);
            });
            // None of the outside links navigates the Shell, so the app is still at home.
            Assert.Equal("//home", shell.CurrentState.Location.ToString());
        }

        [Fact]
        public void PortalPageSpinsWhileLoadingThenOffersSignOff()
        {
            var page = OpenMessages();
            // By the time OpenMessages returns, the first load has finished, so the spinner is
            // off.
            AssertLoading(page, false);
            Assert.Equal("Sign Off", page.ToolbarItems.Single().Text);

            var webView = WebViewOf(page);
            webView.Navigating += (s, e) => AssertLoading(page, true);
            webView.Source = Portal + "/billing/paybill";
            AssertLoading(page, false);
            Assert.Equal("Sign Off", page.ToolbarItems.Single().Text);
        }

        [Fact]
        public void LoginAndLogoffPagesOfferNoSignOff()
        {
            var page = OpenMessages();
            // Both URLs differ in letter case from Portal, so the login and logoff match must
            // ignore case to clear the Sign Off text.
            foreach (var url in new[] { Portal + "/account/login?ReturnUrl=%2f", "https://PORTAL.example/PatientPortal.Site/Account/LOGOFF" })
            {
                WebViewOf(page).Source = url;
                Assert.Equal(string.Empty, page.ToolbarItems.Single().Text);
            }
            // Any other account page brings the Sign Off text back.
            WebViewOf(page).Source = Portal + "/account/profile";
            Assert.Equal("Sign Off", page.ToolbarItems.Single().Text);
        }

        [Fact]
        public void LinksOutsideThePortalOpenInTheBrowser()
        {
            var page = OpenMessages();
            var webView = WebViewOf(page);
            // This address differs from the portal only in case, so it stays inside: it is not
            // cancelled and the spinner starts.
            var inside = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "HTTPS://Portal.Example/PatientPortal.Site/messages/sentmessages");
            webView.SendNavigating(inside);
            Assert.False(inside.Cancel);
            AssertLoading(page, true);

            // An address outside the portal is cancelled and handed to the Browser instead, and
            // the spinner does not run for it.
            var outside = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "https://clinic.example/news");
            webView.SendNavigating(outside);

            Assert.True(outside.Cancel);
            Assert.Equal("https://clinic.example/news", Browser.Opened.Single().Key);
            AssertLoading(page, false);
        }

        [Fact]
        public void TitleIsThePageTitleLessTheClinicSuffix()
        {
            var page = OpenMessages();
            var webView = WebViewOf(page);
            // What a page returns for the title script; other scripts have no value.
            webView.EvaluateJavaScriptRequested += script =>
                Task.FromResult(script.Contains("document.title") ? "\"Bills - Sample Clinic Patient Portal\"" : "null");
            // The stubbed script returns "Bills - Sample Clinic Patient Portal" as a JSON-quoted
            // string; the page must unquote it and drop the suffix, leaving "Bills".
            webView.Source = Portal + "/billing/paybill";

            Assert.Equal("Bills", page.Title);
        }

        [Fact]
        public void SignOffLoadsTheLogoffPageOnce()
        {
            var page = OpenMessages();
            var signOff = (IMenuItemController)page.ToolbarItems.Single();
            // Activate stands in for the user tapping Sign Off.
            signOff.Activate();

            Assert.Equal("https://portal.example/PatientPortal.Site/Account/LogOff", Shown(page));
            Assert.Equal(string.Empty, page.ToolbarItems.Single().Text);

            var source = WebViewOf(page).Source;
            // A second Sign Off on the logoff page must leave the very same source instance in
            // place, meaning no reload happens.
            signOff.Activate();
            Assert.Same(source, WebViewOf(page).Source);
        }

        [Fact]
        public async Task ImageResourcesOpenTheEmbeddedPlaceholders()
        {
            foreach (var name in new[] { "gmglogo", "MainMessages", "MainAppointments", "MainTestResults", "MainPortal",
                "MainMedications", "MainStatements", "MainProviders", "MainLocations", "MainWebsite" })
            {
                var source = (IStreamImageSource)new ImageResourceExtension { Source = "VelvoLix.QUARORIO.Images." + name + ".png" }.ProvideValue(null);
                // 0x89 is the first byte of the PNG signature, so each resource must yield a real
                // PNG stream.
                using (var stream = await source.GetStreamAsync())
                    Assert.Equal(0x89, stream.ReadByte());
            }
            // Without a Source the extension provides null instead of throwing.
            Assert.Null(new ImageResourceExtension().ProvideValue(null));
        }

        [Fact]
        public void BackGoesToThePagesBeforeInReverseOrder()
        {
            var shell = Start();
            Tap(shell, "Messages");
            Choose(shell, "Billing");

            // Back first pops Billing to return to the Messages inbox, then returns home; at home
            // it reports false and stays put.
            Assert.True(shell.SendBackButtonPressed());
            Assert.Equal("//portal/messages/inbox", shell.CurrentState.Location.ToString());
            Assert.True(shell.SendBackButtonPressed());
            Assert.Equal("//home", shell.CurrentState.Location.ToString());
            Assert.False(shell.SendBackButtonPressed());
            Assert.Equal("//home", shell.CurrentState.Location.ToString());
        }
    }
}
