/*
 * A full-screen overlay built on a Popup: a grid holding a semi-transparent black panel, and
 * optionally Content on top of it. Show sizes the grid to the root visual's current render size,
 * puts the panel and then Content in the grid, and opens the popup. Dismiss closes it, and
 * IsShowing follows these two calls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Alrovia.UI.Controls
{
    /// <summary>
    /// Shading the whole application
    /// </summary>
    public class ShadingPopup
    {
        /// <summary>
        /// Content of shading popup
        /// </summary>
        public UIElement Content { set; get; }

        /// <summary>
        /// Transparency of popup
        /// </summary>
        public double Opacity { get; set; }

        /// <summary>
        /// Background brush
        /// </summary>
        public Brush Background { get; set; }

        /// <summary>
        /// Whether the loading popup is showing
        /// </summary>
        public bool IsShowing { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ShadingPopup()
        {
            // The panel takes its Background and Opacity from these values, here in the
            // constructor.
            this.Opacity = 0.7f;
            this.Background = new SolidColorBrush(Colors.Black);
            this.IsShowing = false;

            this.popup = new Popup();
            this.grid = new Grid();
            // A transparent brush, unlike no brush, makes the grid hit-testable, so taps anywhere
            // over its area land on the grid.
            this.grid.Background = new SolidColorBrush(Colors.Transparent);
            this.panel = new StackPanel();
            this.panel.Background = this.Background;
            this.panel.Height = this.grid.Height;
            this.panel.Width = this.grid.Width;
            this.panel.Opacity = this.Opacity;
            this.grid.Children.Add(this.panel);
            this.popup.Child = this.grid;
            this.popup.IsOpen = false;
            this.popup.HorizontalOffset = 0.0;
            this.popup.VerticalOffset = 0.0;
        }

        /// <summary>
        /// Show
        /// </summary>
        public void Show()
        {
            // The size is read at each Show, so the overlay matches the root visual's size at the
            // moment it opens, for example after an orientation change.
            this.grid.Height = System.Windows.Application.Current.RootVisual.RenderSize.Height;
            this.grid.Width = System.Windows.Application.Current.RootVisual.RenderSize.Width;
            this.grid.UpdateLayout();

            if (this.Content != null)
            {
                // Clearing and re-adding keeps the panel behind Content and stops repeated Show
                // calls from adding Content a second time.
                this.grid.Children.Clear();
                this.grid.Children.Add(this.panel);
                this.grid.Children.Add(this.Content);
            }
            this.popup.IsOpen = true;
            this.IsShowing = true;
        }

        /// <summary>
        /// Dismiss
        /// </summary>
        public void Dismiss()
        {
            // Content stays assigned, so the next Show adds it again.
            this.popup.IsOpen = false;
            this.IsShowing = false;
        }

        #region Other
        private Popup popup;
        private Grid grid;
        private StackPanel panel;
        #endregion Other
    }
}
