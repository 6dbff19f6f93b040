/*
 * Full-screen popup that holds the one-box suggestion list over a dimming mask. Show places a new
 * suggestion list in the layout, fades the mask in and opens a Popup offset down from the top with
 * this control as its child. Close fades the mask out, and only when that animation completes are
 * the content cleared, the parent Popup closed and the page reference dropped. Keywords reach the
 * list through UpdateSearchboxSuggestion, which needs a list in place, so it works only after
 * construction or Show and before a close finishes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System;
using System.ComponentModel;
using Alrovia.UI.Application;
using System.Windows.Controls.Primitives;
using Alrovia.Service.Search;

namespace Alrovia.UI.Search
{
    public partial class OneboxSearchPopUp : UserControl
    {
        /// <summary>
        /// Vertical offset in pixels applied to the Popup, so it opens that far below the top of
        /// the screen.
        /// </summary>
        private const int POPUPVERTICALOFFSET = 104;
        private OneBoxSearchSuggestionList _popupContent;
        private Popup _popup;
        private AlroviaPhonePage _basePage;
        public bool IsDoOneBoxSearching { get; set; }
        public OneboxSearchPopUp(AlroviaPhonePage basePage = null)
        {
            InitializeComponent();
            // The layout and mask are sized to the app's root visual, so the mask covers the whole
            // screen.
            LayoutRoot.Height = System.Windows.Application.Current.RootVisual.RenderSize.Height;
            LayoutRoot.Width = System.Windows.Application.Current.RootVisual.RenderSize.Width;
            mask.Height = System.Windows.Application.Current.RootVisual.RenderSize.Height;
            mask.Width = System.Windows.Application.Current.RootVisual.RenderSize.Width;
            // Without a page the field stays null, and the suggestion list and its sessions get a
            // null page.
            if (basePage != null)
            {
                _basePage = basePage;
            }
            IsDoOneBoxSearching = false;
            // A list is made here as well as in Show, so UpdateSearchboxSuggestion works even
            // before the popup is shown.
            _popupContent = new OneBoxSearchSuggestionList(this, _basePage);
        }

        public bool IsShown
        {
            get { return _popup != null && _popup.IsOpen; }
        }

        /// <summary>
        /// Fades the mask from transparent to 0.9 opacity over 200 ms.
        /// </summary>
        private Storyboard PrepareShowStory()
        {
            Storyboard popUpStoryboard = new Storyboard();

            DoubleAnimation maskAnimation = new DoubleAnimation();
            maskAnimation.From = 0;
            maskAnimation.To = 0.9;
            maskAnimation.Duration = TimeSpan.FromMilliseconds(200);
            Storyboard.SetTarget(maskAnimation, mask);
            Storyboard.SetTargetProperty(maskAnimation, new PropertyPath("(UIElement.Opacity)"));

            popUpStoryboard.Children.Add(maskAnimation);

            return popUpStoryboard;
        }

        /// <summary>
        /// Starts from the mask's current opacity, so closing during the show animation fades out
        /// without first jumping to full opacity.
        /// </summary>
        private Storyboard PrepareCloseStory()
        {
            Storyboard popUpStoryboard = new Storyboard();
            popUpStoryboard.Completed += new EventHandler(StoryReverse_Completed);

            DoubleAnimation maskAnimation = new DoubleAnimation();
            maskAnimation.From = mask.Opacity;
            maskAnimation.To = 0;
            maskAnimation.Duration = TimeSpan.FromMilliseconds(200);
            Storyboard.SetTarget(maskAnimation, mask);
            Storyboard.SetTargetProperty(maskAnimation, new PropertyPath("(UIElement.Opacity)"));

            popUpStoryboard.Children.Add(maskAnimation);

            return popUpStoryboard;
        }

        /// <summary>
        /// Teardown waits for the fade so the mask stays visible until it reaches zero.
        /// </summary>
        private void StoryReverse_Completed(object sender, EventArgs e)
        {

            ClosePopup();
            _basePage = null;

        }

        private void ClosePopup()
        {
            LayoutRoot.Children.Clear();
            _popupContent = null;
            // The parent is the Popup created in Show; when it is absent, only the content is
            // cleared.
            Popup parentPop = this.Parent as Popup;
            if (parentPop != null)
            {
                parentPop.IsOpen = false;
            }
        }

        public void Show()
        {
          
            // Each Show builds a new list, replacing any earlier one.
            _popupContent = new OneBoxSearchSuggestionList(this, _basePage);

            LayoutRoot.Children.Add(_popupContent);

           
            // Forces a layout pass so the new content is measured before the animation and popup
            // open.
            UpdateLayout();

            Storyboard popUpStoryboard = PrepareShowStory();

            popUpStoryboard.Begin();

            _popup = new Popup();
            _popup.VerticalOffset = POPUPVERTICALOFFSET;
            _popup.Child = this;
            _popup.IsOpen = true;
            
        }
        public void Close()
        {
            Storyboard popUpStoryboard = PrepareCloseStory();

            popUpStoryboard.Begin();
        }


        /// <summary>
        /// Turns the back key into a close of the popup and cancels the normal back navigation.
        /// </summary>
        private void BasePage_BackKeyPress(object sender, CancelEventArgs e)
        {
            Close();
            e.Cancel = true;
        }

        /// <summary>
        /// Sends the keyword to the list currently held; ClosePopup sets that field to null.
        /// </summary>
        public void UpdateSearchboxSuggestion(string keyword)
        {
            _popupContent.UpdateSearchboxSuggestion(keyword);
            
        }
    }
}
