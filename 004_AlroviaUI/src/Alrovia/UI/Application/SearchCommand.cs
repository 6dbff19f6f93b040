using System.Windows;
using Alrovia.Service;
using Alrovia.Service.Logging;
using Alrovia.Service.Search;
using Alrovia.UI.Search;
namespace Alrovia.UI.Application
{
    public class SearchCommand : AppCommand
    {
        public string QueryString { get; set; }
        public int CategoryID { get; set; }
        public override bool Execute()
        {
            StartUpInfo info = new StartUpInfo();
            info.Carrier = AlroviaService.UserProfile.DeviceCarrier;
            info.AppStartedFrom = "0";
            info.AppStartEntryPoint = "2";
            info.AppStartBy = "7";
            // Start-up info is reported before the search session is built, so the report is sent
            // even if the search later fails.
            MISLogService.ReportStartUpInfo(info, ShortcutInfo.None);

            //construct a temporary search session, and start it.
            SearchSession session = new SearchSession();

            session.IsPintoStart = false;

            //specify the search key manually so the session can be started at any time
            session.SearchKey = this.QueryString;

            //page to navigate to with the retrieved data after the asynchronous call
            session.LinkedPageName = PageUri.POIListPage;

            //used for showing a message while doing the asynchronous call
            session.SearchingPop = new SearchingPopup();
            session.SearchSvr = new SearchService();
            session.Start();               
            // Returns true once the search has been started; the result of the asynchronous call
            // is not reflected here.
            return true;
        }
    }
}
