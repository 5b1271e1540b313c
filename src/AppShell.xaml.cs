/*
 * Keeps a stack of the Shell locations being left and uses it to answer the back button, and opens
 * fixed web pages from the menu. The Navigating handler pushes the current location before each
 * navigation, and OnBackButtonPressed pops it to go back there.
 */
using System;
using System.Collections.Generic;
using VelvoLix.QUARORIO.Util;
using VelvoLix.QUARORIO.Views;
using Xamarin.Forms;

namespace VelvoLix.QUARORIO
{
    public partial class AppShell : Shell
    {
        /// <summary>
        /// Filled only by the Navigating handler. An entry can be null, which the back handler
        /// checks before use.
        /// </summary>
        Stack<ShellNavigationState> previousState = new Stack<ShellNavigationState>();
        public AppShell()
        {
            InitializeComponent();
            this.Navigating += (s, e) =>
            {
                previousState.Push(e.Current);
            };
        }
        /// <summary>
        /// Menu handlers each open one fixed address through BrowserUtil and leave the navigation
        /// stack untouched.
        /// </summary>
        async void Locations_MenuItem_Clicked(object sender, EventArgs e) =>
            await BrowserUtil.OpenAsync("https://clinic.example/locations/");
        async void About_MenuItem_Clicked(object sender, EventArgs e) =>
            await BrowserUtil.OpenAsync("http://www.clinic.example");
        async void HealthCareProfessionals_MenuItem_Clicked(object sender, EventArgs e) =>
            await BrowserUtil.OpenAsync("https://clinic.example/healthcare-professionals/");
        protected override bool OnBackButtonPressed()
        {
            // With an empty stack or a null top entry, the default back behavior runs instead.
            if (previousState.Count > 0 && previousState.Peek() != null)
            {
                // The result of GoToAsync is not awaited. That navigation raises Navigating before
                // it returns, which pushes the page being left; that entry is dropped again.
                GoToAsync(previousState.Pop());
                previousState.Pop();
                return true;
            }
            else
                return base.OnBackButtonPressed();
        }
        private async void Help_Clicked(object sender, EventArgs e)
        {
            await BrowserUtil.OpenAsync("https://portal.clinic.example/TelletorPortal.Site/Home/ReportProblem");
        }
    }
}
