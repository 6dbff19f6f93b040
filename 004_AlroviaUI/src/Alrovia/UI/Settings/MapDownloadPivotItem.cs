/*
 * Builds the pivot item shown while map data downloads. It sets the localized downloading label,
 * then recolors the progress indicator according to the app variant flags. The flags are tested in
 * order, so only the first true one applies, and with none set the indicator keeps its markup
 * colors.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Media;
using Alrovia.UI.Application;

namespace Alrovia.UI.Settings
{
    public partial class MapDownloadPivotItem : PivotItem
    {
        public MapDownloadPivotItem()
        {
            InitializeComponent(); 
            // Runs after InitializeComponent because the named controls only exist once the markup
            // is loaded.
            this.DownloadingStatusTextBlock.Text = StringResource.GetString("IDS_DOWNLOADING");
            if (AlroviaApplication.Current.IsATTNav)
            {                
                // Each variant sets an opaque ARGB foreground and background pair; none of these
                // brushes come from the resource dictionary.
                this.DownloadingIndicator.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0x6D, 0xB2));
                this.DownloadingIndicator.Background = new SolidColorBrush(Color.FromArgb(0xFF, 0xB2, 0xD3, 0xE8));
            }
            else if (AlroviaApplication.Current.IsScout)
            {
                this.DownloadingIndicator.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0x40, 0x74, 0xA1));
                this.DownloadingIndicator.Background = new SolidColorBrush(Color.FromArgb(0xFF, 0xC5, 0xD5, 0xE3));
            }
            else if (AlroviaApplication.Current.IsYND)
            {
                this.DownloadingIndicator.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0x66, 0x99));
                this.DownloadingIndicator.Background = new SolidColorBrush(Color.FromArgb(0xFF, 0xB2, 0xD1, 0xE0));
            }
           
        }
    }
}
