/*
 * A ShadingPopup whose content is a vertically centred stack: white, 20-point text above an
 * indeterminate progress bar. ShadingPopup.Show places that content over the shading.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Alrovia.UI.Controls
{
    public class LoadingPopup : ShadingPopup
    {
        /// <summary>
        /// Displayed text
        /// </summary>
        public string LoadingText 
        {
            // Reads and writes the text block directly, so a change made while the popup is open
            // shows at once.
            set
            {
                this.loadingTextBlock.Text = value;
            }
            get
            {
                return this.loadingTextBlock.Text;
            }
        }

        /// <summary>
        /// Constructor
        /// The content of loading is 
        /// text + progressbar indeterminate
        /// </summary>
        public LoadingPopup(string loadingText = "")
            : base()
        {
            StackPanel loadingPanel = new StackPanel();
            loadingPanel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            this.loadingTextBlock = new TextBlock();
            
            this.loadingTextBlock.Text = loadingText;
            this.loadingTextBlock.Foreground = new SolidColorBrush(Colors.White);
            this.loadingTextBlock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            this.loadingTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            this.loadingTextBlock.FontSize = 20;
            ProgressBar loadingProgressBar = new ProgressBar();
            loadingProgressBar.IsIndeterminate = true;
            loadingPanel.Children.Add(this.loadingTextBlock);
            loadingPanel.Children.Add(loadingProgressBar);
            // Content is the base class's property. Show adds it to the overlay grid after the
            // shading panel.
            this.Content = loadingPanel;
        }

        #region Other
        private TextBlock loadingTextBlock;
        #endregion Other
    }
}
