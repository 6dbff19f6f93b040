// Stand-in for Microsoft.Phone.Controls.WebBrowser: a page shown inside the app. Navigating to a URI
// prints one line on standard output and raises Navigating (cancelable) then Navigated; nothing is
// fetched or drawn. A page given as a string shows its text and its links (as the shell prints them);
// a tap on a link navigates to it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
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
        private readonly StackPanel _shown = new StackPanel();

        public WebBrowser()
        {
            Adopt(_shown);
        }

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

        /// <summary>Shows the page's text, a TextBlock for each run, and its links, a HyperlinkButton for each.</summary>
        public void NavigateToString(string html)
        {
            _shown.Children.Clear();
            foreach (Match part in Regex.Matches(html, "<a\\s[^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>|<[^>]*>|([^<]+)", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                if (part.Groups[1].Success)
                {
                    var uri = new Uri(WebUtility.HtmlDecode(part.Groups[1].Value), UriKind.RelativeOrAbsolute);
                    var link = new HyperlinkButton { Content = Text(part.Groups[2].Value) };
                    link.Click += (sender, e) => Navigate(uri);
                    _shown.Children.Add(link);
                }
                else if (part.Groups[3].Success && Text(part.Groups[3].Value).Length > 0)
                {
                    _shown.Children.Add(new TextBlock { Text = Text(part.Groups[3].Value) });
                }
            }
        }

        private static string Text(string html)
        {
            return WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", "")).Trim();
        }

        internal override IEnumerable<DependencyObject> ChildElements { get { return new[] { _shown }; } }
    }
}
