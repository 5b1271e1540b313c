/*
 * Hosts the patient portal inside an app page. The start address is built from a page string, and
 * a web view made in code is put into a placeholder each time the page appears. Navigations
 * outside the portal host are cancelled and sent to the system browser, while portal loads show a
 * spinner. After each finished navigation, scripts hide site chrome and export buttons, fit the
 * viewport, scroll to top and copy the document title into the page title. The sign-off button's
 * text is blank on login and logoff pages, and that blank text turns off clicks.
 */
using VelvoLix.QUARORIO.Util;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelvoLix.QUARORIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PortalWeb : ContentPage
    {
        /// <summary>
        /// The start address, loaded again each time the page appears.
        /// </summary>
        private string Url;
        readonly PlatformWebView webView;

        /// <summary>
        /// The default "_" becomes the portal base address in the other constructor.
        /// </summary>
        public PortalWeb() : this("_")
        {

        }

        public PortalWeb(string page)
        {
            // Every underscore is replaced by the base address, so "_" gives the base and
            // "_/account/login" gives the login page; a null page throws here.
            this.Url = page.Replace("_", "https://portal.example/patientportal.site");
            InitializeComponent();

            // Starts hidden and outside the layout; handlers are attached before any Source is
            // set, so the first load raises them.
            this.webView = new PlatformWebView { IsVisible = false };
            webView.Navigating += webView_Navigating;
            webView.Navigated += webView_Navigated;

        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            this.loadingIndicator.IsVisible = true;
            this.loadingIndicator.IsRunning = true;
            this.webView.IsVisible = false;

            this.IsBusy = true;

            // Setting Source on each Appearing reloads the start page whenever the page comes back
            // into view. It comes after the spinner is set, so a load that ends at once does not
            // leave the spinner running.
            this.webView.Source = Url;
            // The view enters the layout only here, on each appearance.
            this.placeHolder.Content = this.webView;
        }

        private async void webView_Navigating(object sender, WebNavigatingEventArgs e)
        {

            // Lowercasing makes the prefix test case-insensitive; any other host or scheme counts
            // as external.
            bool isPortal = e.Url.ToLower().StartsWith("https://portal.example");

            if (!isPortal)
            {
                // Cancelling keeps the web view on its current page, and the spinner is cleared
                // only after the browser launch call returns.
                e.Cancel = true;
                await BrowserUtil.OpenAsync(e.Url);

                this.loadingIndicator.IsVisible = false;
                this.loadingIndicator.IsRunning = false;
                this.webView.IsVisible = true;

                this.IsBusy = false;
            }
            else
            {
                // Portal loads stay hidden behind the spinner until webView_Navigated shows the
                // view again.
                this.loadingIndicator.IsVisible = true;
                this.loadingIndicator.IsRunning = true;
                this.webView.IsVisible = false;

                this.IsBusy = true;
            }

        }

        /// <summary>
        /// Each script runs in turn; a script whose element is missing on the page skips it, so the
        /// later steps and the title update still run.
        /// </summary>
        private async void webView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // A thrown script error skips the remaining scripts and the title update, but the
            // button and spinner updates below still run.
            try
            {
                await webView.EvaluateJavaScriptAsync("javascript:var navbarElement = document.getElementById('layoutNavbar'); if (navbarElement) navbarElement.style.display = 'none'");
                await webView.EvaluateJavaScriptAsync("javascript:var footerElement = document.getElementById('layoutfooter'); if (footerElement) footerElement.style.display = 'none'");

                // Only the first element of each class is hidden; any further matches stay
                // visible.
                await webView.EvaluateJavaScriptAsync("javascript:var titleElements = document.getElementsByClassName('page-title'); if (titleElements[0]) titleElements[0].style.display='none';");
                await webView.EvaluateJavaScriptAsync("javascript:var pdfButtons = document.getElementsByClassName('buttons-pdf'); if (pdfButtons[0]) pdfButtons[0].style.display='none';");
                await webView.EvaluateJavaScriptAsync("javascript:var excelButtons = document.getElementsByClassName('buttons-excel'); if (excelButtons[0]) excelButtons[0].style.display='none';");
                await webView.EvaluateJavaScriptAsync("javascript:var printButtons = document.getElementsByClassName('buttons-print'); if (printButtons[0]) printButtons[0].style.display='none';");
                await webView.EvaluateJavaScriptAsync("javascript:var copyButtons = document.getElementsByClassName('buttons-copy'); if (copyButtons[0]) copyButtons[0].style.display='none';");

                //Fit to screen.
                await webView.EvaluateJavaScriptAsync($"javascript:$('<meta>', {{name: 'viewport',content: 'width={this.Width}, user-scalable=no'}}).appendTo('head')");
                //Scroll to top.
                await webView.EvaluateJavaScriptAsync("javascript:document.body.style.paddingTop = '0px'");
                await webView.EvaluateJavaScriptAsync("javascript:window.scrollTo(0, 0)");

                // For example, "Appointments - Sample Clinic Patient Portal" becomes
                // "Appointments"; a null script result throws and the catch swallows it.
                Title = (await webView.EvaluateJavaScriptAsync("function getTitle(){return document.title}; getTitle();")).Replace("- Sample Clinic Patient Portal", string.Empty).Trim();
            }
            catch (Exception)
            {

            }

            string loginUrl = "https://portal.example/patientportal.site/account/login";
            string logOffUrl = "https://portal.example/patientportal.site/account/logoff";

            string url = e.Url.ToLower();
            // Prefix matching also covers query strings, so ".../account/login?x=1" blanks the
            // button too.
            if (url.StartsWith(loginUrl) || url.StartsWith(logOffUrl))
            {
                // Empty text is the state that SignOut_Clicked checks to ignore clicks.
                this.signOutBtn.Text = string.Empty;
            }
            else
            {
                this.signOutBtn.Text = "Sign Off";
            }

            // Runs after every finished navigation, whether or not the scripts succeeded.
            this.loadingIndicator.IsVisible = false;
            this.loadingIndicator.IsRunning = false;
            this.webView.IsVisible = true;

            this.IsBusy = false;

        }

        private void SignOut_Clicked(object sender, EventArgs e)
        {
            // On login and logoff pages the text is blank, so the click does nothing.
            if (!string.IsNullOrWhiteSpace(this.signOutBtn.Text))
            {
                // This path differs in case from the lowercase logOffUrl, but the Navigated check
                // lowercases the address first, so it still matches.
                this.webView.Source = "https://portal.example/PatientPortal.Site/Account/LogOff";
            }
        }
    }

}
