// Stand-in for System.Windows.Controls.Frame and Page: the frame shows one page at a time and keeps
// the journal of pages left behind. Navigate maps the URI (through UriMapper), finds the .xaml the
// URI names among the assemblies' embedded resources by its file name (ignoring case), creates the
// page class its x:Class names (the page's constructor loads its XAML), sets the page's navigation
// context from the (mapped) URI's query, and calls OnNavigatingFrom/OnNavigatedFrom on the page left and
// OnNavigatedTo on the page shown, raising Navigating/Navigated - all on the UI thread, one
// navigation after another. GoBack returns to the page instance the journal kept; the page it leaves
// is removed from the journal (OnRemovedFromJournal, JournalEntryRemoved) as RemoveBackEntry does.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        public string Title { get; set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }
        protected virtual void OnNavigatingFrom(NavigatingCancelEventArgs e) { }
        protected virtual void OnFragmentNavigation(FragmentNavigationEventArgs e) { }

        internal virtual void OnRemovedFromJournalCore(JournalEntryRemovedEventArgs e) { }

        internal void CallNavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void CallNavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }
        internal void CallNavigatingFrom(NavigatingCancelEventArgs e) { OnNavigatingFrom(e); }
    }

    public sealed class FragmentNavigationEventArgs : EventArgs
    {
        public string Fragment { get; internal set; }
    }

    public class Frame : ContentControl
    {
        private readonly List<JournalEntry> _journal = new List<JournalEntry>();
        private readonly NavigationService _service;
        private bool _launched;

        public Frame()
        {
            _service = new NavigationService(this);
        }

        public UriMapperBase UriMapper { get; set; }

        /// <summary>The URI of the page shown, as it was asked for (before mapping).</summary>
        public Uri CurrentSource { get; private set; }

        public Uri Source
        {
            get { return CurrentSource; }
            set { Navigate(value); }
        }

        public bool CanGoBack { get { return _journal.Count > 0; } }
        public bool CanGoForward { get { return false; } }

        /// <summary>The pages to go back to, the most recent first.</summary>
        public IEnumerable<JournalEntry> BackStack { get { return Enumerable.Reverse(_journal).ToList(); } }

        public event NavigatedEventHandler Navigated;
        public event NavigatingCancelEventHandler Navigating;
        public event NavigationFailedEventHandler NavigationFailed;
        public event NavigationStoppedEventHandler NavigationStopped;
        public event EventHandler<JournalEntryRemovedEventArgs> JournalEntryRemoved;

        /// <summary>Navigates to the page the URI names, on the UI thread once the work queued before is done.</summary>
        public bool Navigate(Uri source)
        {
            if (source == null) throw new ArgumentNullException("source");
            Dispatcher.BeginInvoke(new Action(() => NavigateCore(source, NavigationMode.New, null)));
            return true;
        }

        /// <summary>Returns to the page left last (the journal's most recent entry).</summary>
        public void GoBack()
        {
            if (!CanGoBack) throw new InvalidOperationException("Cannot go back: the journal is empty.");
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_journal.Count == 0) return;
                var entry = _journal[_journal.Count - 1];
                NavigateCore(entry.Source, NavigationMode.Back, entry);
            }));
        }

        public void GoForward()
        {
            throw new InvalidOperationException("No forward navigation on the phone.");
        }

        public void StopLoading() { }

        /// <summary>Removes the most recent journal entry; the page it held is told (OnRemovedFromJournal).</summary>
        public JournalEntry RemoveBackEntry()
        {
            if (_journal.Count == 0) return null;
            var entry = _journal[_journal.Count - 1];
            _journal.RemoveAt(_journal.Count - 1);
            Removed(entry);
            return entry;
        }

        /// <summary>The page of an entry removed from the journal is told, then JournalEntryRemoved raised.</summary>
        private void Removed(JournalEntry entry)
        {
            var args = new JournalEntryRemovedEventArgs(entry);
            if (entry.Page != null) entry.Page.OnRemovedFromJournalCore(args);
            if (JournalEntryRemoved != null) JournalEntryRemoved(this, args);
        }

        private void NavigateCore(Uri uri, NavigationMode mode, JournalEntry backEntry)
        {
            bool initiator = _launched;
            _launched = true;
            var current = Content as Page;
            var navigating = new NavigatingCancelEventArgs(uri, mode, initiator);
            if (current != null) current.CallNavigatingFrom(navigating);
            if (!navigating.Cancel && Navigating != null) Navigating(this, navigating);
            if (navigating.Cancel) return;

            Page page;
            if (backEntry != null)
            {
                page = backEntry.Page;
                _journal.Remove(backEntry);
            }
            else
            {
                try
                {
                    var mapped = UriMapper != null ? UriMapper.MapUri(uri) ?? uri : uri;
                    page = CreatePage(mapped);
                    page.NavigationContext = NavigationContext.FromUri(mapped);
                }
                catch (Exception e)
                {
                    var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    var failed = new NavigationFailedEventArgs(uri, inner);
                    if (NavigationFailed != null) NavigationFailed(this, failed);
                    if (failed.Handled) return;
                    throw new InvalidOperationException("Navigation to " + uri.OriginalString + " failed: " + inner.Message, inner);
                }
                if (current != null) _journal.Add(new JournalEntry(CurrentSource, current));
            }

            var args = new NavigationEventArgs(page, uri, mode, initiator);
            if (current != null) current.CallNavigatedFrom(args);
            // the page back navigation leaves is removed from the journal, as on the phone
            if (current != null && backEntry != null) Removed(new JournalEntry(CurrentSource, current));

            page.NavigationService = _service;
            CurrentSource = uri;
            page.SuppressLoaded = true;
            Content = page;
            if (Navigated != null) Navigated(this, args);
            page.CallNavigatedTo(args);
            page.SuppressLoaded = false;
            if (IsLoadedCore) page.RaiseLoaded();
        }

        /// <summary>The page class named by x:Class of the .xaml the (mapped) URI names, created.</summary>
        private static Page CreatePage(Uri mapped)
        {
            Assembly foundIn;
            var xaml = XamlLoader.FindXaml(mapped, null, out foundIn);
            if (xaml == null) throw new InvalidOperationException("No page .xaml found for " + mapped.OriginalString);
            var type = XamlLoader.FindClass(xaml, foundIn);
            if (type == null) throw new InvalidOperationException("No class for the x:Class of " + mapped.OriginalString);
            return (Page)Activator.CreateInstance(type, true);
        }
    }
}
