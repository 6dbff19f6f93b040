// Stand-in for Coding4Fun's ToastPrompt: shown, it prints one line on standard output (title and
// message) and opens as a popup showing its title and message, until MillisecondsUntilHidden have
// passed or it is tapped (its Tap handlers run as it closes).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Coding4Fun.Phone.Controls
{
    public class ToastPrompt : ContentControl
    {
        private Popup _popup;
        private DispatcherTimer _timer;

        public string Title { get; set; }
        public string Message { get; set; }
        public ImageSource ImageSource { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public int MillisecondsUntilHidden { get; set; }

        public void Show()
        {
            Console.WriteLine("toast: " + (string.IsNullOrEmpty(Title) ? "" : Title + ": ") + Message);
            Content = new StackPanel { Children = { new TextBlock { Text = Title ?? "" }, new TextBlock { Text = Message ?? "" } } };
            _popup = new Popup { Child = this };
            _popup.IsOpen = true;
            if (MillisecondsUntilHidden > 0)
            {
                _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(MillisecondsUntilHidden) };
                _timer.Tick += (sender, e) => Hide();
                _timer.Start();
            }
        }

        public void Hide()
        {
            if (_timer != null) _timer.Stop();
            if (_popup != null) _popup.IsOpen = false;
        }

        protected override void OnTap(GestureEventArgs e)
        {
            Hide();
        }
    }
}
