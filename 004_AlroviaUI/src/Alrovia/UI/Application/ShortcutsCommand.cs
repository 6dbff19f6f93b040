/*
 * Turns a shortcut launch into a navigation. It builds a page URL from Type and Parameters, logs
 * the launch with a shortcut category read from that URL, and navigates the page currently shown
 * in the root frame.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using Alrovia.Service;
using Alrovia.UI.Home;
using Alrovia.Service.Logging;

namespace Alrovia.UI.Application
{
    public class ShortcutsCommand : AppCommand
    {
		public string Type { get; set; }
        public string Parameters { get; set; }
		
        public ShortcutsCommand(): base()
        {
			this.Type = string.Empty;
			this.Parameters = string.Empty;
        }

        public override bool Execute()
        {
			// Both Type and Parameters must be non-empty; otherwise it returns false without
			// logging or navigating.
			if (this.Type != null && this.Type.Length > 0 && this.Parameters != null && this.Parameters.Length > 0)
			{
				string pageUrl = string.Empty;
				// Only Type "shortcuts" (any case) targets the home page; any other Type leaves
				// the URL as "?" plus Parameters. For example, Type "Shortcuts" with Parameters
				// "id=MyNav" gives HomePage followed by "?id=MyNav".
				if (String.Compare(this.Type, "shortcuts", StringComparison.OrdinalIgnoreCase) == 0)
				{
					pageUrl = PageUri.HomePage;	
				}
				
				pageUrl += "?";
				pageUrl += this.Parameters;
				
				if (pageUrl.Length > 0)
				{
                    StartUpInfo info = new StartUpInfo();
                    MISLogService.ReportStartUpInfo(info, GetShortcutType(pageUrl));
                    PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
                    PhoneApplicationPage page = frame.Content as PhoneApplicationPage;
					page.NavigationService.Navigate(new Uri(pageUrl, UriKind.RelativeOrAbsolute));
				}
				return true;
			}
			else
			{
				return false;
			}
        }
        /// <summary>
        /// Searches the URL for the names MyNav, MyPlace and MyMaps in that order; the first one
        /// found wins, and no match gives None.
        /// </summary>
        ShortcutInfo GetShortcutType(string pageUrl)
        {
            ShortcutInfo shortcutType = ShortcutInfo.None;
            if (pageUrl.Contains(ShortcutType.MyNav.ToString()))
            {
                shortcutType = ShortcutInfo.NavToSaved;
            }
            else if (pageUrl.Contains(ShortcutType.MyPlace.ToString()))
            {
                shortcutType = ShortcutInfo.SavedPlaces;
            }
            else if (pageUrl.Contains(ShortcutType.MyMaps.ToString()))
            {
                shortcutType = ShortcutInfo.SavedMaps;
            }
            return shortcutType;
        }
    }
}
