/*
 * Turns the shared navigation model's route segments into list rows for a turn-by-turn directions
 * screen. StaticDirectionViewModel holds no route state of its own: every route, address and flag
 * property reads and writes NavigationModel.Current. GetStaticSegmentInfo asks the model to
 * refresh its segment list and then rebuilds StaticSegmentInfoItems, one StaticSegmentInfo row per
 * segment. The exit, audio-repeat and search-along methods pass straight through to the model.
 */
using Alrovia.UI.Application;

namespace Alrovia.UI.Navigation
{
    using Alrovia.Service.Navigation;
    using Alrovia.Foundation.Primitives;
    using System.Collections.ObjectModel;
    using System.Device.Location;

    /// <summary>
    /// Plain holder for two text lines, a row height and a brush for the second line; nothing in
    /// this file creates or reads it.
    /// </summary>
    public class SettingData
    {
        public string FirstLineData {
            get;
            set;
        }

        public string SecondLineData {
            get;
            set;
        }

        public double ItemHeight {
            get;
            set;
        }

        public System.Windows.Media.SolidColorBrush SecondLineColor {
            get;
            set;
        }

        public SettingData()
        {
        }
    }

    /// <summary>
    /// Exposes the shared navigation model's state to the page. Setting any forwarding property
    /// changes the singleton model, so other screens see the change too.
    /// </summary>
    class StaticDirectionViewModel : ViewModel
    {
        /// <summary>
        /// Taken from NavigationModel.Current when the view model is constructed; every forwarding
        /// property goes through this reference.
        /// </summary>
        private NavigationModel _model;

        public string Order
        {
            get;
            set;
        }

        public bool IsFromNavigation
        {
            get { return this._model.IsFromNavigation; }
            set { this._model.IsFromNavigation = value; }
        }

        /// <summary>
        /// The page binds its segment list to this collection. Because it is rebuilt in place
        /// rather than replaced, the binding stays valid.
        /// </summary>
        public ObservableCollection<StaticSegmentInfo> StaticSegmentInfoItems
        {
            get;
            set;
        }

        public Route CurrentRoute
        {
            get
            {
                return this._model.CurrentRoute;
            }
        }

        public POI OriginAddress
        {
            get { return this._model.OriAddr; }
            set { this._model.OriAddr = value; }
        }

        public POI DestinationAddress
        {
            get { return this._model.DesAddr; }
            set { this._model.DesAddr = value; }
        }

        public bool IsInNavigationStatus
        {
            get { return this._model.IsInNavigationStatus; }
            set { this._model.IsInNavigationStatus = value; }
        }

        public bool IsRouteSummary
        {
            get { return this._model.IsRouteSummary; }
            set { this._model.IsRouteSummary = value; }
        }

        public int SelectedRouteSegmentIndex
        {
            get { return this._model.SelectedRouteSegmentIndex; }
            set { this._model.SelectedRouteSegmentIndex = value; }
        }

        public bool IsFromSummary
        {
            get { return this._model.IsFromSummary; }
            set { this._model.IsFromSummary = value; }
        }

        /// <summary>
        /// The items collection starts empty and stays empty until GetStaticSegmentInfo runs.
        /// </summary>
        public StaticDirectionViewModel()
        {
            this._model = NavigationModel.Current;
            StaticSegmentInfoItems = new ObservableCollection<StaticSegmentInfo>();
        }

        /// <summary>
        /// The model is refreshed first, so RouteCount and StaticSegmentInfoList are current before
        /// any row is built. The list is then read at indexes 0 through RouteCount - 1, so it must
        /// hold at least RouteCount entries.
        /// </summary>
        public void GetStaticSegmentInfo()
        {
            this._model.GetStaticSegmentInfo();

            // When RouteCount is zero or less, the existing rows are left unchanged.
            if(this._model.RouteCount > 0)
            {
                this.StaticSegmentInfoItems.Clear();

                // Row 1 marks the start point and carries the street name of segment 0.
                StaticSegmentInfo itemOne = new StaticSegmentInfo();
                itemOne.Order = 1;
                itemOne.FirstLineData = StringResource.GetString("IDS_START_AT");
                // An empty street name falls back to the localized unnamed-street text; the same
                // rule applies to every later row.
                if (this._model.StaticSegmentInfoList[0].StreetName.Length > 0)
                {
                    itemOne.SecondLineData = this._model.StaticSegmentInfoList[0].StreetName;
                }
                else
                {
                    itemOne.SecondLineData = StringResource.GetString("IDS_UNNAMED_STREET");
                }
                itemOne.ItemHeight = 88;

                this.StaticSegmentInfoItems.Add(itemOne);

                // Row i + 1 pairs the distance of segment i - 1 with the turn action of segment i.
                // With RouteCount 3, row 2 is built from the distance of segment 0 and the turn of
                // segment 1, and row 3 from the distance of segment 1 and the turn of segment 2.
                for(int i = 1; i < this._model.RouteCount; i++)
                {
                    StaticSegmentInfo anotherItem = new StaticSegmentInfo();
                    anotherItem.Order = i + 1;
                    anotherItem.FirstLineData = StringResource.GetString("IDS_GO") + " " + this._model.StaticSegmentInfoList[i-1].SegmentDistance + " " + this._model.StaticSegmentInfoList[i].TurnAction;
                    if (this._model.StaticSegmentInfoList[i].StreetName.Length > 0)
                    {
                        anotherItem.SecondLineData = this._model.StaticSegmentInfoList[i].StreetName;
                    }
                    else
                    {
                        anotherItem.SecondLineData = StringResource.GetString("IDS_UNNAMED_STREET");
                    }
                    // All rows use the same fixed height of 88.
                    anotherItem.ItemHeight = 88;
                    this.StaticSegmentInfoItems.Add(anotherItem);
                }
            }
        }

        /// <summary>
        /// Asks the model to stop navigation; the page calls this only after the user confirms the
        /// end-of-trip popup.
        /// </summary>
        public void ExitStaticDirection()
        {
            this._model.SendStopNavigationRequest();
        }

        /// <summary>
        /// When isNeedIndex is true, the model replays the audio prompt for the given segment
        /// index.
        /// </summary>
        public void NavigationAudioRepeat(bool isNeedIndex, uint index)
        {
            this._model.RepeatAudio(isNeedIndex, index);
        }

        public void GotoSearchAlongPage()
        {
            this._model.GoToSearchAlongPage();
        }
    }

    /// <summary>
    /// One row of the directions list: its 1-based position, a heading line, a street line and a
    /// row height.
    /// </summary>
    public class StaticSegmentInfo
    {
        public int Order
        {
            get;
            set;
        }

        public string FirstLineData
        {
            get;
            set;
        }

        public string SecondLineData
        {
            get;
            set;
        }

        public double ItemHeight
        {
            get;
            set;
        }
    }
}
