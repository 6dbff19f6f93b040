/*
 * Runs the app's startup sequence when this page loads. On a new or reset navigation it records
 * how the app was entered, logs a launch event, awaits licensing behind a loading popup and then
 * app settings, and starts the audio copy. It then initializes the service and location provider
 * and routes the user: a fresh login goes to the landing page, otherwise the entry path's command
 * runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Alrovia.UI.Application;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia;
using Alrovia.UI.Map;
using Alrovia.UI;
using KontagentLib;
namespace Scout
{
    public partial class MainPage : AlroviaPhonePage
    {
        // Constructor
        public MainPage()
        {
            InitializeComponent();
        }

        public override async void OnLoadContent(NavigationEventArgs e) 
        {
            // Tile reset and agent registration run on every load, including back navigation.
            TilesHelper.ResetApplicationTile();

           TilesHelper.RegisterBackgroundAgent();

            if (e.NavigationMode == NavigationMode.New || e.NavigationMode == NavigationMode.Reset)
            {
                AlroviaApplication.Current.EntryPath = AppEntryPathCreator.Create(NavigationContext, NavigationService);
                // A Task invoker is logged as "ScoutConnect"; any other invoker is logged as
                // "Global".
                if (AlroviaApplication.Current.EntryPath.Invoker == AppEntryPath.AppInvoker.Task)
                {
                    Kontagent.CustomEvent("Application_Launch", "ScoutConnect",1);
                }
                else
                {
                    Kontagent.CustomEvent("Application_Launch", "Global",1);
                }

               
                ShowLoadingPopup("",true);
         
                await AlroviaApplication.Current.InitializeLicensingTask;

                // The popup covers only the licensing wait; settings are awaited after it closes.
                HideLoadingPopup();

                await AlroviaApplication.Current.InitializeAppSettingsTask;

                // The task is stored but not awaited, so the copy runs alongside the remaining
                // steps.
                AlroviaApplication.Current.CopyPreloadStaticAudioTask = AlroviaApplication.Current.CopyPreloadStaticAudioAsync();

                AlroviaApplication.Current.InitializeAlroviaService();
               CreateLocationProvider();

                LandingApplication();
                UpdateLocationToSDK();
            }

             // A Reset navigation runs the startup steps but skips the base load.
             if (e.NavigationMode == NavigationMode.New)
            {
                base.OnLoadContent(e);
            }
            
        }

        private void LandingApplication()
        {
            // enter initialize page
           if(Alrovia.Service.User.User.Current.IsFreshLogin)
           {
                base.NavigationService.Navigate(new Uri(PageUri.LandingPage, UriKind.Relative));
                Kontagent.CustomEvent("Start_Page_Displayed", "FTUE",1);
           }
           else
           {
               
               ExecuteEntryCommand();
           }      
        }


        private void ExecuteEntryCommand()
        {
            // With no entry path, nothing runs.
            if (AlroviaApplication.Current.EntryPath != null)
            {
                AlroviaApplication.Current.EntryPath.Command.Execute();

            }
        }

    }
}
