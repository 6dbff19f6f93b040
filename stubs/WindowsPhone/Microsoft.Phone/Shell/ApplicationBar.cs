// Stand-in for Microsoft.Phone.Shell.ApplicationBar and its buttons and menu items: they hold their
// texts, icons and states; the shell's "appbar N" / "menu N" clicks them (PerformClick).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Media;

namespace Microsoft.Phone.Shell
{
    public enum ApplicationBarMode { Default = 0, Minimized = 1 }

    public class ApplicationBarStateChangedEventArgs : EventArgs
    {
        public ApplicationBarStateChangedEventArgs(bool isMenuVisible)
        {
            IsMenuVisible = isMenuVisible;
        }

        public bool IsMenuVisible { get; private set; }
    }

    public interface IApplicationBarMenuItem
    {
        bool IsEnabled { get; set; }
        string Text { get; set; }
        event EventHandler Click;
    }

    public interface IApplicationBarIconButton : IApplicationBarMenuItem
    {
        Uri IconUri { get; set; }
    }

    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        double Opacity { get; set; }
        bool IsMenuEnabled { get; set; }
        Color BackgroundColor { get; set; }
        Color ForegroundColor { get; set; }
        ApplicationBarMode Mode { get; set; }
        double DefaultSize { get; }
        double MiniSize { get; }
        IList Buttons { get; }
        IList MenuItems { get; }
        event EventHandler<ApplicationBarStateChangedEventArgs> StateChanged;
    }

    [ContentProperty("Buttons")]
    public sealed class ApplicationBar : IApplicationBar
    {
        /// <summary>
        /// These are plain lists that keep any number of entries of any type, where the phone
        /// allows at most four buttons.
        /// </summary>
        private readonly List<object> _buttons = new List<object>();
        private readonly List<object> _menuItems = new List<object>();

        public bool IsVisible { get; set; } = true;
        public double Opacity { get; set; } = 1.0;
        public bool IsMenuEnabled { get; set; } = true;
        public Color BackgroundColor { get; set; }
        public Color ForegroundColor { get; set; }
        public ApplicationBarMode Mode { get; set; }
        public double DefaultSize { get { return 72; } }
        public double MiniSize { get { return 30; } }
        public IList Buttons { get { return _buttons; } }
        public IList MenuItems { get { return _menuItems; } }

        /// <summary>
        /// Never raised in this stub; the phone raises it when the menu opens or closes.
        /// </summary>
        public event EventHandler<ApplicationBarStateChangedEventArgs> StateChanged;
    }

    public class ApplicationBarMenuItem : IApplicationBarMenuItem
    {
        public ApplicationBarMenuItem() { }

        public ApplicationBarMenuItem(string text)
        {
            Text = text;
        }

        public bool IsEnabled { get; set; } = true;
        public string Text { get; set; }

        public event EventHandler Click;

        /// <summary>Clicks the item when it is enabled. Stand-in's own: the shell's "appbar"/"menu" commands.</summary>
        public void PerformClick()
        {
            if (IsEnabled && Click != null) Click(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem, IApplicationBarIconButton
    {
        public ApplicationBarIconButton() { }

        public ApplicationBarIconButton(Uri iconUri)
        {
            IconUri = iconUri;
        }

        public Uri IconUri { get; set; }
    }
}
