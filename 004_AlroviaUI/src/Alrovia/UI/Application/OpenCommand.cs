/*
 * Command that reports a start-up event to the logging service and then opens the page chosen by
 * DestFeature, which defaults to Favorites. Back entries are marked for removal before navigating,
 * and the command returns true whichever page is chosen.
 */
using System;
using System.Windows;
using Alrovia.UI;
using Alrovia.Service;
using Alrovia.Service.Logging;
using KontagentLib;
using Alrovia.UI.Settings;
using Alrovia.UI.Application;

namespace Alrovia.UI.Application
{
    public class OpenCommand : AppCommand
    {
        public OpenFeature DestFeature { get; set; }
        public OpenCommand() : base()
        {
            this.DestFeature = OpenFeature.Favorites;
        }

        public override bool Execute()
        {
            // The start-up fields are fixed strings passed as they stand; only the carrier comes
            // from the user profile.
            MISLogService.ReportStartUpInfo(new StartUpInfo
            {
                Carrier = AlroviaService.UserProfile.DeviceCarrier,
                AppStartedFrom = "0",
                AppStartEntryPoint = "7",
                AppStartBy = "8"
            });

            // This flag is set before Navigate so that it applies to the page being opened.
            AlroviaPhonePage.RemoveBackEntriesOnNextPage = true;
            // An OpenFeature value other than Favorites or Recents matches no case, so nothing is
            // navigated, yet true is still returned.
            switch (this.DestFeature)
            {
                case OpenFeature.Favorites:
                    NavigationService.Navigate(new System.Uri(PageUri.FavoritesPage, UriKind.RelativeOrAbsolute));
                    break;
                case OpenFeature.Recents:
                    NavigationService.Navigate(new System.Uri(PageUri.RecentsPage, UriKind.RelativeOrAbsolute));
                    break;
            }
            
            return true;
        }
    }
}
