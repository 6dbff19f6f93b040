// Stand-in for the Windows Phone Toolkit's CustomMessageBox: shown, it prints one line on standard
// output (caption, message and its buttons) and opens as a popup holding its texts and left/right
// buttons; tapping one (the shell's "tap OK") dismisses it with that button's result. Dismissing may
// be cancelled (Dismissing), then Dismissed is raised.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// Each button exists only when its content is not null, and its click goes through the private
    /// Dismiss. Dismiss() uses the result None. Once the popup is closed and cleared, further
    /// dismissals do nothing.
    /// </summary>
    public enum CustomMessageBoxResult { LeftButton = 0, RightButton = 1, None = 2 }

    public class DismissedEventArgs : EventArgs
    {
        public DismissedEventArgs(CustomMessageBoxResult result)
        {
            Result = result;
        }

        public CustomMessageBoxResult Result { get; private set; }
    }

    public class DismissingEventArgs : CancelEventArgs
    {
        public DismissingEventArgs(CustomMessageBoxResult result)
        {
            Result = result;
        }

        public CustomMessageBoxResult Result { get; private set; }
    }

    public class CustomMessageBox : ContentControl
    {
        private Popup _popup;

        public string Caption { get; set; }
        public string Message { get; set; }
        public string Title { get; set; }
        public object LeftButtonContent { get; set; }
        public object RightButtonContent { get; set; }
        public bool IsLeftButtonEnabled { get; set; } = true;
        public bool IsRightButtonEnabled { get; set; } = true;
        /// <summary>
        /// IsFullScreen is only stored here, and Show never reads it, while the toolkit's box fills
        /// the screen when it is set.
        /// </summary>
        public bool IsFullScreen { get; set; }

        public event EventHandler<DismissingEventArgs> Dismissing;
        public event EventHandler<DismissedEventArgs> Dismissed;

        public void Show()
        {
            Console.WriteLine("message: " + (string.IsNullOrEmpty(Caption) ? "" : Caption + ": ") + Message
                + (LeftButtonContent != null ? " [" + LeftButtonContent + "]" : "") + (RightButtonContent != null ? " [" + RightButtonContent + "]" : ""));
            var panel = new StackPanel();
            if (!string.IsNullOrEmpty(Title)) panel.Children.Add(new TextBlock { Text = Title });
            if (!string.IsNullOrEmpty(Caption)) panel.Children.Add(new TextBlock { Text = Caption });
            if (!string.IsNullOrEmpty(Message)) panel.Children.Add(new TextBlock { Text = Message });
            if (Content is UIElement) panel.Children.Add(new ContentControl { Content = Content });
            AddButton(panel, LeftButtonContent, IsLeftButtonEnabled, CustomMessageBoxResult.LeftButton);
            AddButton(panel, RightButtonContent, IsRightButtonEnabled, CustomMessageBoxResult.RightButton);
            _popup = new Popup { Child = panel };
            _popup.IsOpen = true;
        }

        private void AddButton(Panel panel, object content, bool enabled, CustomMessageBoxResult result)
        {
            if (content == null) return;
            var button = new Button { Content = content, IsEnabled = enabled };
            button.Click += (sender, e) => Dismiss(result);
            panel.Children.Add(button);
        }

        public void Dismiss()
        {
            Dismiss(CustomMessageBoxResult.None);
        }

        private void Dismiss(CustomMessageBoxResult result)
        {
            if (_popup == null) return;
            var dismissing = new DismissingEventArgs(result);
            if (Dismissing != null) Dismissing(this, dismissing);
            if (dismissing.Cancel) return;
            _popup.IsOpen = false;
            _popup = null;
            if (Dismissed != null) Dismissed(this, new DismissedEventArgs(result));
        }
    }
}
