// The host's part, as a phone's platform head does it: start the app on the stand-in platform
// and print what the screen shows.
using System;
using StandIn.Platform;
using VelvoLix.QUARORIO;
using Xamarin.Forms;

StandInPlatform.Init();
StandInPlatform.LoadApplication(new App());

var shell = Shell.Current;
Console.WriteLine($"Location: {shell.CurrentState.Location}");
Console.WriteLine($"Page: {shell.CurrentPage?.GetType().Name}");
Console.WriteLine("Flyout:");
foreach (var group in ((IShellController)shell).GenerateFlyoutGrouping())
    foreach (var element in group)
        Console.WriteLine($"  {((BaseShellItem)element).Title}");
