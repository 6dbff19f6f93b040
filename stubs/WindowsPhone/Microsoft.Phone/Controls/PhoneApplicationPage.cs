// Stand-in for Microsoft.Phone.Controls.PhoneApplicationPage and PhoneApplicationFrame: a phone
// page (application bar, page state, orientation, back key) and the app's root frame (the phone's
// 480 x 800 screen, portrait). The hardware back key comes from the shell (PerformBackKey): the
// page may cancel it, else the frame goes back, or the app ends when there is no page to go back to.
// A launcher or chooser leaves the app and comes back to the page it left, as on the phone.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    [Flags]
    public enum PageOrientation
    {
        None = 0, Portrait = 1, Landscape = 2, PortraitUp = 5, PortraitDown = 9, LandscapeLeft = 18, LandscapeRight = 34
    }

    public enum SupportedPageOrientation { Portrait = 1, Landscape = 2, PortraitOrLandscape = 3 }

    public class OrientationChangedEventArgs : EventArgs
    {
        public OrientationChangedEventArgs(PageOrientation orientation)
        {
            Orientation = orientation;
        }

        public PageOrientation Orientation { get; private set; }
    }

    public sealed class ObscuredEventArgs : EventArgs
    {
        public bool IsLocked { get; internal set; }
    }

    public class PhoneApplicationPage : Page
    {
        private readonly Dictionary<string, object> _state = new Dictionary<string, object>();

        public IApplicationBar ApplicationBar { get; set; }
        public IDictionary<string, object> State { get { return _state; } }
        public PageOrientation Orientation { get; internal set; } = PageOrientation.PortraitUp;
        public SupportedPageOrientation SupportedOrientations { get; set; } = SupportedPageOrientation.Portrait;

        public event EventHandler<CancelEventArgs> BackKeyPress;
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        protected virtual void OnBackKeyPress(CancelEventArgs e) { }
        protected virtual void OnOrientationChanged(OrientationChangedEventArgs e) { }
        protected virtual void OnRemovedFromJournal(JournalEntryRemovedEventArgs e) { }

        internal override void OnRemovedFromJournalCore(JournalEntryRemovedEventArgs e)
        {
            OnRemovedFromJournal(e);
        }

        internal void CallBackKeyPress(CancelEventArgs e)
        {
            OnBackKeyPress(e);
            if (BackKeyPress != null) BackKeyPress(this, e);
        }

        internal void ChangeOrientation(PageOrientation orientation)
        {
            Orientation = orientation;
            var args = new OrientationChangedEventArgs(orientation);
            OnOrientationChanged(args);
            if (OrientationChanged != null) OrientationChanged(this, args);
        }
    }

    public class PhoneApplicationFrame : Frame
    {
        public PageOrientation Orientation { get; private set; } = PageOrientation.PortraitUp;

        internal override double ActualWidthCore { get { return double.IsNaN(Width) ? 480 : Width; } }
        internal override double ActualHeightCore { get { return double.IsNaN(Height) ? 800 : Height; } }

        public event EventHandler<CancelEventArgs> BackKeyPress;
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;
        public event EventHandler<ObscuredEventArgs> Obscured;
        public event EventHandler Unobscured;

        /// <summary>The user presses the hardware back key: the frame and the page may cancel it; else
        /// the frame goes back, or the app ends (Application.Terminate) when there is no page to go
        /// back to. Stand-in's own: called by the phone shell.</summary>
        public void PerformBackKey()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var args = new CancelEventArgs();
                if (BackKeyPress != null) BackKeyPress(this, args);
                var page = Content as PhoneApplicationPage;
                if (!args.Cancel && page != null) page.CallBackKeyPress(args);
                if (args.Cancel) return;
                if (CanGoBack) GoBack();
                else if (Application.Current != null) Application.Current.Terminate();
            }));
        }

        private Page _leftForTask;

        /// <summary>A launcher or chooser takes the phone: the page shown is left (OnNavigatedFrom, to
        /// app://external/) and the task's own page, when it has one, is shown. Stand-in's own: called
        /// by Microsoft.Phone.Tasks.</summary>
        internal void LeaveForTask(PhoneApplicationPage taskPage)
        {
            _leftForTask = Content as Page;
            if (_leftForTask == null) return;
            _leftForTask.CallNavigatedFrom(new NavigationEventArgs(null, new Uri("app://external/"), NavigationMode.New, false));
            if (taskPage != null) Content = taskPage;
        }

        /// <summary>The task is done: the app comes back to the page it left, the task's answer (a
        /// chooser's Completed) first, then the page's OnNavigatedTo (Back). Stand-in's own.</summary>
        internal void ReturnFromTask(Action answer)
        {
            var page = _leftForTask;
            _leftForTask = null;
            if (page != null)
            {
                page.SuppressLoaded = true;
                Content = page;
            }
            if (answer != null) answer();
            if (page == null) return;
            page.CallNavigatedTo(new NavigationEventArgs(page, CurrentSource, NavigationMode.Back, false));
            page.SuppressLoaded = false;
            if (IsLoadedCore) page.RaiseLoaded();
        }

        /// <summary>The phone is turned: the frame and the page shown take the new orientation.
        /// Stand-in's own: called by the phone shell.</summary>
        public void PerformOrientation(PageOrientation orientation)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Orientation = orientation;
                var page = Content as PhoneApplicationPage;
                if (page != null) page.ChangeOrientation(orientation);
                if (OrientationChanged != null) OrientationChanged(this, new OrientationChangedEventArgs(orientation));
            }));
        }
    }
}
