/*
 * Keeps the application's live tile showing travel ETAs to the user's home and work places. After
 * Initialize, a 60-second DispatcherTimer calls UpdateTileETA, which fetches ETAs through
 * CalculateETAAsync and stores them in the static HomeResult and WorkResult. MakeTileContent then
 * builds narrow and wide tile text into shared fields that are pushed to the tile. If the user is
 * already at the saved places, or no place has a successful ETA, the tile is reset instead. The
 * start and stop methods do nothing until Initialize has created the timer.
 */
using System;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Device.Location;
using System.Windows.Threading;
using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.Service.Addressing;
using Alrovia.UI.Application;

namespace Alrovia.UI
{
    public class UIETAHelper
    {
        /// <summary>
        /// Static, so every instance shares these values. When UpdateTileETA is called with an
        /// AlroviaApplication sender, it reuses them instead of recalculating.
        /// </summary>
        public static ETAResult HomeResult { get; set; }

        public static ETAResult WorkResult { get; set; }

        /// <summary>
        /// ETA update timer, (seconds).
        /// </summary>
        private DispatcherTimer _etaUpdater;
        /// <summary>
        /// Tile text written by MakeTileContent or by the no-places branch, and read when the tile
        /// is updated. The wide variant is kept in _wideBackContent.
        /// </summary>
        private string _backContent;
        private string _wideBackContent;
        /// <summary>
        /// Initializes a new instance of the <see cref="UIETAHelper"/> class.
        /// </summary>
        public UIETAHelper()
        {

        }

        /// <summary>
        /// Must run before StartETAUpdateTimer. It also resets both content strings to empty.
        /// </summary>
        public void Initialize()
        {
            _backContent = string.Empty;
            _wideBackContent = string.Empty;
            _etaUpdater = new DispatcherTimer();
            _etaUpdater.Interval = TimeSpan.FromSeconds(60); //60seconds
            _etaUpdater.Tick += OnUpdateTimer_Tick;
        }

        public void StartETAUpdateTimer()
        {
            // The IsEnabled checks make repeated start or stop calls harmless.
            if (_etaUpdater != null && !_etaUpdater.IsEnabled)
            {
                _etaUpdater.Start();
            }
        }

        public void StopETAUpdateTimer()
        {
            if (_etaUpdater != null && _etaUpdater.IsEnabled)
            {
                _etaUpdater.Stop();
            }
        }

        /// <summary>
        /// Decision order: with neither place saved, the tile shows place-less content. If the user
        /// is at every saved place, the tile is reset. Otherwise ETAs are built into tile text, and
        /// the tile is reset when none of them succeeded.
        /// </summary>
        public async void UpdateTileETA(object sender, EventArgs e)
        {
            Alrovia.Foundation.Primitives.POI home = User.Current.Home;
            Alrovia.Foundation.Primitives.POI work = User.Current.Work;
            bool isHereNow = false;
            if (home == null && work == null)
            {
                _backContent = TilesHelper.MakeContentForLiveTiles(home, string.Empty, work, string.Empty, true);
                _wideBackContent = _backContent;
            }
            else
            {
                // Counts as "here" only when both places are saved and the user is at both, or
                // only one is saved and the user is at that one.
                if ((UIHelper.IsHereNow(home) && UIHelper.IsHereNow(work))
                    || (work == null && UIHelper.IsHereNow(home))
                    || (home == null && UIHelper.IsHereNow(work)))
                {
                    isHereNow = true;
                }
                else
                {
                    // Timer ticks pass the DispatcherTimer as sender, so ta is null and fresh ETAs
                    // are fetched. An AlroviaApplication sender uses the stored static results.
                    AlroviaApplication ta = sender as AlroviaApplication;
                    if (ta == null)
                    {
                        ETAResult hETAResult,wETAResult;
                        // Home is awaited before work, so the two requests run one after the
                        // other.
                        hETAResult = await CalculateETAAsync(User.Current.Home);
                        HomeResult = hETAResult;
                        wETAResult = await CalculateETAAsync(User.Current.Work);
                        WorkResult = wETAResult;
                    }
                    // On failure the content fields keep their previous text, but the tile is
                    // reset rather than showing that text.
                    if (!MakeTileContent(HomeResult, WorkResult, home, work))
                    {
                        isHereNow = true;
                    }
                }
            }

            if (isHereNow)
            {
                TilesHelper.ResetApplicationTile();
            }
            else
            {
                TilesHelper.UpdateLiveTile(_backContent, _wideBackContent);
            }
        }

        /// <summary>
        /// Returns IsSuccessful = false for a null place. Without a default location provider it
        /// returns the new, unfilled ETAResult; otherwise it returns the service's result.
        /// </summary>
        private async Task<ETAResult> CalculateETAAsync(Alrovia.Foundation.Primitives.POI poi)
        {
            ETAResult calculatedResult = new ETAResult();
            
            if (poi == null)
            {
                calculatedResult.IsSuccessful = false;
            }
            else
            {
                // Defaults are route style "1" and engine "0". Preference item 15's CurrentValue
                // overrides the engine, and Preferences.RouteStyle, cast to its integer value,
                // overrides the route style.
                int routestyle = 1;
                string id = routestyle.ToString();
                string selectedEngineId = "0";
                if (User.Current != null && User.Current.Preferences != null)
                {
                    PreferenceItem item = User.Current.Preferences.GetPreferenceItem(15);
                    if (item != null)
                    {
                        selectedEngineId = item.CurrentValue;
                    }
                    id = ((int)User.Current.Preferences.RouteStyle).ToString();
                }
                if (Foundation.Locationing.LocationProvider.Default != null)
                {
                    Alrovia.Service.Misc.ETAService service = new Alrovia.Service.Misc.ETAService();
                    // The ETA is measured from the provider's last known latitude and longitude.
                    ETAResult cls = await service.GetETAAsync(poi, selectedEngineId, id, Foundation.Locationing.LocationProvider.Default.LastKnown.Location.Latitude, Foundation.Locationing.LocationProvider.Default.LastKnown.Location.Longitude);
                    calculatedResult = cls;
                }
            }
            return calculatedResult;
        }

        private void OnUpdateTimer_Tick(object sender, EventArgs e)
        {
            UpdateTileETA(sender, e);
        }
        /// <summary>
        /// Make the string content by the result
        /// </summary>
        private bool MakeTileContent(ETAResult homeETAResult, ETAResult workETAResult, Alrovia.Foundation.Primitives.POI homeAddress, Alrovia.Foundation.Primitives.POI workAddress)
        {
            bool returnvalue = false;
            // Precedence is both ETAs, then home only, then work only. In the single-ETA branches
            // both addresses are still passed, with an empty ETA for the missing one. The final
            // true argument produces _backContent and false produces _wideBackContent.
            if (homeAddress != null && workAddress != null
                && homeETAResult != null && workETAResult != null
                && homeETAResult.IsSuccessful && workETAResult.IsSuccessful)
            {
                _backContent = TilesHelper.MakeContentForLiveTiles(
                    homeAddress,
                    UIHelper.FormatETA(homeETAResult.EtaTime),
                    workAddress,
                    UIHelper.FormatETA(workETAResult.EtaTime),
                    true
                );

                _wideBackContent = TilesHelper.MakeContentForLiveTiles(
                    homeAddress,
                    UIHelper.FormatETA(homeETAResult.EtaTime),
                    workAddress,
                    UIHelper.FormatETA(workETAResult.EtaTime),
                    false);

                returnvalue = true;
            }
            else if (homeAddress != null && homeETAResult != null && homeETAResult.IsSuccessful)
            {
                _backContent = TilesHelper.MakeContentForLiveTiles(
                    homeAddress,
                    UIHelper.FormatETA(homeETAResult.EtaTime),
                    workAddress,
                    string.Empty,
                    true);

                _wideBackContent = TilesHelper.MakeContentForLiveTiles(
                    homeAddress,
                    UIHelper.FormatETA(homeETAResult.EtaTime),
                    workAddress,
                    string.Empty,
                    false);
                returnvalue = true;
            }
            else if (workAddress != null && workETAResult != null && workETAResult.IsSuccessful)
            {
                _backContent = TilesHelper.MakeContentForLiveTiles(
                    homeAddress,
                    string.Empty,
                    workAddress,
                    UIHelper.FormatETA(workETAResult.EtaTime),
                    true);

                _wideBackContent = TilesHelper.MakeContentForLiveTiles(
                    homeAddress,
                    string.Empty,
                    workAddress,
                    UIHelper.FormatETA(workETAResult.EtaTime),
                    false);
                returnvalue = true;
            }
            else
            {
                // Returning false leaves both content fields unchanged from the previous run.
                returnvalue = false;
            }
            return returnvalue;
        }

    }
}
