using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Alrovia.UI.Application;

namespace Alrovia.UI.Controls
{
    /// <summary>
    /// Shows a content over the page in a popup: the content sits in a grid, in a grid, in a shading grid,
    /// which is the container's content
    /// </summary>
    public class PopupContainer : UserControl
    {
        #region Properties

        /// <summary>
        /// Whether the popup is shown
        /// </summary>
        public bool IsShown { get; private set; }

        /// <summary>
        /// Raised when the popup is closed
        /// </summary>
        public event EventHandler ClosedEventOccured;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="page">The page the popup is shown over</param>
        /// <param name="closeOnBackKey">Whether the back key closes the popup itself (else the page does)</param>
        public PopupContainer(AlroviaPhonePage page, bool closeOnBackKey)
        {
            this._page = page;
            this._closeOnBackKey = closeOnBackKey;
            this._popup = new Popup();
            this._popup.Child = this;
        }

        public void Show(FrameworkElement content)
        {
            Grid contentGrid = new Grid();
            contentGrid.Children.Add(content);

            Grid centerGrid = new Grid();
            centerGrid.VerticalAlignment = VerticalAlignment.Center;
            centerGrid.Children.Add(contentGrid);

            Grid shadingGrid = new Grid();
            shadingGrid.Background = new SolidColorBrush(Color.FromArgb(0xB2, 0, 0, 0));
            shadingGrid.Children.Add(centerGrid);

            this.Content = shadingGrid;

            if (this._closeOnBackKey && null != this._page)
            {
                this._page.BackKeyPress += OnPageBackKeyPress;
            }

            this._popup.IsOpen = true;
            this.IsShown = true;
        }

        public void Close()
        {
            if (!this.IsShown)
            {
                return;
            }

            if (this._closeOnBackKey && null != this._page)
            {
                this._page.BackKeyPress -= OnPageBackKeyPress;
            }

            this._popup.IsOpen = false;
            this.IsShown = false;
            this.Content = null;

            EventHandler handler = ClosedEventOccured;
            if (null != handler)
            {
                handler(this, EventArgs.Empty);
            }
        }

        void OnPageBackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            Close();
        }

        #region Other
        private Popup _popup;
        private AlroviaPhonePage _page;
        private bool _closeOnBackKey;
        #endregion Other
    }
}
