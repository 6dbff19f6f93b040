/*
 * Default launch command: it logs a start-up event, navigates to PageUri.HomePage and records a
 * Drive_Screen_Displayed event through Kontagent.
 */
using System;
using KontagentLib;
using System.Windows.Navigation;
using Alrovia.Service.Logging;
using Alrovia.Service;
using Microsoft.Phone.Controls;
using System.Windows;

namespace Alrovia.UI.Application
{
    public class HomeCommand : AppCommand
    {
        public string Parameters { get; set; }
        public override bool Execute()
        {
            MISLogService.ReportStartUpInfo(new StartUpInfo() { Carrier = AlroviaService.UserProfile.DeviceCarrier, AppStartBy = "7", AppStartEntryPoint = "5", AppStartedFrom = "0" });
            // NavigationService must already be set, as AppEntryPathCreator does after
            // CreateDefault.
            this.NavigationService.Navigate(new Uri(PageUri.HomePage, UriKind.Relative));
            Kontagent.CustomEvent("Drive_Screen_Displayed", "Global", 1);
            return true;
        }
    }
}
