/*
 * A subclass of the Forms WebView that adds no members of its own.
 */
using Xamarin.Forms;

namespace VelvoLix.QUARORIO.Util
{
    public class PlatformWebView : WebView
    {
    }
}
