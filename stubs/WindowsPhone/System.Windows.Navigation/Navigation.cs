// Stand-in for System.Windows.Navigation: navigation events and their arguments, the journal
// entries, the navigation context (the page URI's query, unescaped), the NavigationService a page
// uses (it hands each call to its frame) and the URI mappers.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace System.Windows.Navigation
{
    public enum NavigationMode { New = 0, Back = 1, Forward = 2, Refresh = 3, Reset = 4 }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri, NavigationMode mode, bool isNavigationInitiator)
        {
            Content = content;
            Uri = uri;
            NavigationMode = mode;
            IsNavigationInitiator = isNavigationInitiator;
        }

        public object Content { get; private set; }
        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
        public bool IsNavigationInitiator { get; private set; }
    }

    public sealed class NavigatingCancelEventArgs : CancelEventArgs
    {
        public NavigatingCancelEventArgs(Uri uri, NavigationMode mode, bool isNavigationInitiator)
        {
            Uri = uri;
            NavigationMode = mode;
            IsNavigationInitiator = isNavigationInitiator;
        }

        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
        public bool IsNavigationInitiator { get; private set; }
        /// <summary>
        /// Always true in this stub; on the phone some navigations, such as leaving the app, cannot
        /// be cancelled and report false.
        /// </summary>
        public bool IsCancelable { get { return true; } }
    }

    public sealed class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
    public delegate void NavigationStoppedEventHandler(object sender, NavigationEventArgs e);

    /// <summary>A page left behind, to go back to.</summary>
    public sealed class JournalEntry : DependencyObject
    {
        internal JournalEntry(Uri source, Page page)
        {
            Source = source;
            Page = page;
        }

        public Uri Source { get; set; }

        /// <summary>The page instance that going back returns to.</summary>
        internal Page Page { get; private set; }
    }

    public sealed class JournalEntryRemovedEventArgs : EventArgs
    {
        internal JournalEntryRemovedEventArgs(JournalEntry entry)
        {
            Entry = entry;
        }

        public JournalEntry Entry { get; private set; }
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            QueryString = queryString;
        }

        /// <summary>The page URI's query: each name=value pair, unescaped.</summary>
        public IDictionary<string, string> QueryString { get; private set; }

        internal static NavigationContext FromUri(Uri uri)
        {
            var query = new Dictionary<string, string>();
            string text = uri == null ? string.Empty : uri.OriginalString;
            int mark = text.IndexOf('?');
            if (mark >= 0)
            {
                foreach (var pair in text.Substring(mark + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int equals = pair.IndexOf('=');
                    string name = equals < 0 ? pair : pair.Substring(0, equals);
                    string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                    query[Uri.UnescapeDataString(name)] = Uri.UnescapeDataString(value);
                }
            }
            return new NavigationContext(query);
        }
    }

    /// <summary>A page's way to its frame's navigation.</summary>
    public sealed class NavigationService
    {
        private readonly Frame _frame;

        internal NavigationService(Frame frame)
        {
            _frame = frame;
        }

        public bool CanGoBack { get { return _frame.CanGoBack; } }
        public bool CanGoForward { get { return false; } }
        public Uri Source { get { return _frame.Source; } set { _frame.Navigate(value); } }
        public Uri CurrentSource { get { return _frame.CurrentSource; } }
        public IEnumerable<JournalEntry> BackStack { get { return _frame.BackStack; } }

        public event NavigatedEventHandler Navigated { add { _frame.Navigated += value; } remove { _frame.Navigated -= value; } }
        public event NavigatingCancelEventHandler Navigating { add { _frame.Navigating += value; } remove { _frame.Navigating -= value; } }
        public event NavigationFailedEventHandler NavigationFailed { add { _frame.NavigationFailed += value; } remove { _frame.NavigationFailed -= value; } }
        public event EventHandler<JournalEntryRemovedEventArgs> JournalEntryRemoved { add { _frame.JournalEntryRemoved += value; } remove { _frame.JournalEntryRemoved -= value; } }

        public bool Navigate(Uri source) { return _frame.Navigate(source); }
        public void GoBack() { _frame.GoBack(); }
        public void GoForward() { throw new InvalidOperationException("No forward navigation on the phone."); }
        /// <summary>
        /// Does nothing in this stub; the platform's StopLoading stops a navigation that has not
        /// yet finished.
        /// </summary>
        public void StopLoading() { }
        public JournalEntry RemoveBackEntry() { return _frame.RemoveBackEntry(); }
    }

    public abstract class UriMapperBase : DependencyObject
    {
        public abstract Uri MapUri(Uri uri);
    }

    /// <summary>Maps a URI matching a template ("/{name}" parts match any text) to its mapped URI.</summary>
    public sealed class UriMapping : DependencyObject
    {
        public Uri Uri { get; set; }
        public Uri MappedUri { get; set; }

        public Uri MapUri(Uri uri)
        {
            if (Uri == null || MappedUri == null || uri == null) return null;
            var names = new List<string>();
            string pattern = "^" + Regex.Replace(Regex.Escape(Uri.OriginalString), @"\\\{(\w+)}", m => { names.Add(m.Groups[1].Value); return "(?<" + m.Groups[1].Value + ">.*?)"; }) + "$";
            var match = Regex.Match(uri.OriginalString, pattern);
            if (!match.Success) return null;
            string mapped = MappedUri.OriginalString;
            foreach (var name in names) mapped = mapped.Replace("{" + name + "}", match.Groups[name].Value);
            return new Uri(mapped, UriKind.RelativeOrAbsolute);
        }
    }

    [System.Windows.Markup.ContentProperty("UriMappings")]
    public sealed class UriMapper : UriMapperBase
    {
        public Collection<UriMapping> UriMappings { get; private set; } = new Collection<UriMapping>();

        public override Uri MapUri(Uri uri)
        {
            return UriMappings.Select(m => m.MapUri(uri)).FirstOrDefault(u => u != null) ?? uri;
        }
    }
}
