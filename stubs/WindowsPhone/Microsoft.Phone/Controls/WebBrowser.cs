// Stand-in for Microsoft.Phone.Controls.WebBrowser: a page shown inside the app. Navigating to a URI
// prints one line on standard output and raises Navigating (cancelable) then Navigated; nothing is
// fetched or drawn.
using System;
using System.Windows;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class NavigatingEventArgs : EventArgs
    {
        public NavigatingEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; private set; }
        public bool Cancel { get; set; }
    }

    public class WebBrowser : System.Windows.Controls.Control
    {
        public Uri Source
        {
            get { return _source; }
            set { Navigate(value); }
        }

        private Uri _source;

        public bool IsScriptEnabled { get; set; }
        public bool IsGeolocationEnabled { get; set; }

        public event EventHandler<NavigatingEventArgs> Navigating;
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationEventArgs> LoadCompleted;
        public event NavigationFailedEventHandler NavigationFailed;

        public void Navigate(Uri uri)
        {
            var navigating = new NavigatingEventArgs(uri);
            if (Navigating != null) Navigating(this, navigating);
            if (navigating.Cancel) return;
            _source = uri;
            Console.WriteLine("browser: " + (uri == null ? "" : uri.OriginalString));
            var args = new NavigationEventArgs(this, uri, NavigationMode.New, true);
            if (Navigated != null) Navigated(this, args);
            if (LoadCompleted != null) LoadCompleted(this, args);
        }

        public void NavigateToString(string html)
        {
            Console.WriteLine("browser: " + html.Length + " characters of HTML");
        }
    }
}
