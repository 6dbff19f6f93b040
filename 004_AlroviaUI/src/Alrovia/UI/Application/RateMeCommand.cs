/*
 * Command that reports a start-up event, navigates to the rating page, and then records a custom
 * analytics event through Kontagent. It always returns true.
 */
using System;
using System.Windows;
using Alrovia.UI.Settings;
using System.IO.IsolatedStorage;
using KontagentLib;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Logging;

namespace Alrovia.UI.Application
{
    class RateMeCommand : AppCommand
    {
        public string Parameters { get; set; }

        public override bool Execute()
        {
            Service.Logging.MISLogService.ReportStartUpInfo(new Service.Logging.StartUpInfo
            {
                Carrier = Service.AlroviaService.UserProfile.DeviceCarrier,
                AppStartBy = "7",
                AppStartEntryPoint = "5",
                AppStartedFrom = "0",
            });
            // The page path is treated as relative, unlike the RelativeOrAbsolute used by the
            // other commands.
            NavigationService.Navigate(new Uri(PageUri.RatingMePage, UriKind.Relative));
            //add kontagent log

            Kontagent.CustomEvent("Drive_Screen_Displayed", "Global", 1);
            return true;
        }
    }
}
