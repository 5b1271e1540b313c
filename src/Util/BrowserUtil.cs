/*
 * Opens an address in the system's preferred browser with a fixed opaque toolbar color and white
 * controls, and completes only when the platform launch call finishes.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace VelvoLix.QUARORIO.Util
{
    public class BrowserUtil
    {
        public static async Task OpenAsync(string uri)
        {
            var options = new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.SystemPreferred,
                PreferredToolbarColor = Color.FromArgb(255, 37, 0, 96),
                PreferredControlColor = Color.White
            };

            await Browser.OpenAsync(uri, options);

        }


    }
}
