// Stand-in for the phone's browser: on a phone Xamarin.Essentials' platform assembly opens the
// system browser; here Browser.OpenAsync writes one line and keeps what it was asked to open.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred
    }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }
        public Color? PreferredToolbarColor { get; set; }
        public Color? PreferredControlColor { get; set; }
    }

    public static class Browser
    {
        /// <summary>Each address opened, with its options, in order.</summary>
        public static List<KeyValuePair<string, BrowserLaunchOptions>> Opened { get; } = new List<KeyValuePair<string, BrowserLaunchOptions>>();

        public static Task OpenAsync(string uri, BrowserLaunchOptions options)
        {
            Console.WriteLine($"Browser opens {uri} ({options.LaunchMode}, toolbar {options.PreferredToolbarColor}, controls {options.PreferredControlColor})");
            Opened.Add(new KeyValuePair<string, BrowserLaunchOptions>(uri, options));
            return Task.CompletedTask;
        }
    }
}
