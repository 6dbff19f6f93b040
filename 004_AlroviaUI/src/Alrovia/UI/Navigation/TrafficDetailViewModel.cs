/*
 * Turns the selected entry of the shared navigation model's traffic segment list into bindable
 * text, image paths and margins for the traffic detail page. UpdateCurrentTrafficSegmentIndex
 * finds the segment the user is on. UpdateTrafficDetailInfo then takes the selected segment,
 * formats its speeds, places the average-speed slider along a bar of fixed pixel width and
 * rebuilds the incident list. The display property setters raise OnPropertyChanged so bound
 * controls follow each update. The selected index, destination and flag pass straight through to
 * NavigationModel.Current, so other pages see the same values.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.UI.Application;
using Alrovia.UI.Navigation;

namespace Alrovia.UI.Navigation
{
    public class TrafficDetailViewModel : Alrovia.UI.Application.ViewModel
    {
        /// <summary>
        /// Pixel widths for the slider icon, the average-speed label and the whole bar; each
        /// position computed below is clamped so the element stays inside the 432-pixel span.
        /// </summary>
        const int AvgBarWidth = 28;
        const int AvgTextWidth = 135;
        const int PageWidth = 432;

        const double RatioKilometerToMile = 0.62137119223733d;

        /// <summary>
        /// Set once in the constructor from NavigationModel.Current; every model-backed property
        /// and update reads through it.
        /// </summary>
        NavigationModel _model = null;

        string _streetName;
        string _routeDist;
        string _minSpeed;
        string _maxSpeed;
        string _trafficBarImg;
        string _avgTextMargin;
        string _avgSpeed;
        string _avgBarMargin;
        string _description;
        Thickness _desMargin;
        string _avgBarIcon;
        TrafficIncidentImage _trafficIncidentImage;

        /// <summary>
        /// The segment last shown: UpdateTrafficDetailInfo sets it from the selected index and
        /// LoadIncidentsInfo reads its incident list, so LoadIncidentsInfo needs an update to have
        /// run first.
        /// </summary>
        TrafficSummaryDataInfo _curSegmentInfo = null;

        /// <summary>
        /// One row of the incident list: the icon path from TrafficIncidentImage, which is empty
        /// for an unknown type, and the incident's detail text.
        /// </summary>
        public class IncidentInfo
        {
            public string IncidentTypeIcon
            {
                get;
                set;
            }

            public string IncidentDetailInfo
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Cleared and refilled by LoadIncidentsInfo; because the collection is observable, each
        /// Clear and Add reaches bound list controls.
        /// </summary>
        public ObservableCollection<IncidentInfo> IncidentItems
        {
            get;
            private set;
        }

        public string AvgBarMargin
        {
            get
            {
                return this._avgBarMargin;
            }

            set
            {
                this._avgBarMargin = value;
                this.OnPropertyChanged("AvgBarMargin");
            }
        }

        public string AvgSpeed
        {
            get
            {
                return this._avgSpeed;
            }

            set
            {
                this._avgSpeed = value;
                this.OnPropertyChanged("AvgSpeed");
            }
        }

        public string AvgTextMargin
        {
            get { return this._avgTextMargin; }
            set
            {
                this._avgTextMargin = value;
                this.OnPropertyChanged("AvgTextMargin");
            }
        }

        public string TrafficBarImg
        {
            get
            {
                return this._trafficBarImg;
            }

            set
            {
                this._trafficBarImg = value;
                this.OnPropertyChanged("TrafficBarImg");
            }
        }

        public string StreetName
        {
            get
            {
                return this._streetName;
            }

            set
            {
                this._streetName = value;
                this.OnPropertyChanged("StreetName");
            }
        }

        public string RouteDist
        {
            get
            {
                return this._routeDist;
            }

            set
            {
                this._routeDist = value;
                this.OnPropertyChanged("RouteDist");
            }
        }

        public string MinSpeed
        {
            get
            {
                return this._minSpeed;
            }

            set
            {
                this._minSpeed = value;
                OnPropertyChanged("MinSpeed");
            }
        }

        public string MaxSpeed
        {
            get
            {
                return this._maxSpeed;
            }

            set
            {
                this._maxSpeed = value;
                this.OnPropertyChanged("MaxSpeed");
            }
        }

        public string Description
        {
            get
            {
                return this._description;
            }

            set
            {
                this._description = value;
                this.OnPropertyChanged("Description");
            }
        }

        public Thickness DesMargin
        {
            get
            {
                return this._desMargin;
            }

            set
            {
                this._desMargin = value;
                this.OnPropertyChanged("DesMargin");
            }
        }

        public string AvgBarIcon
        {
            get { return this._avgBarIcon; }
            set
            {
                this._avgBarIcon = value;
                this.OnPropertyChanged("AvgBarIcon");
            }
        }

        public POI DestinationAddress
        {
            get
            {
                return this._model.DesAddr;
            }

            set
            {
                this._model.DesAddr = value;
            }
        }

        /// <summary>
        /// Held only in this view model and set by UpdateCurrentTrafficSegmentIndex; it keeps 0 or
        /// its previous value when no segment is marked as the current street.
        /// </summary>
        public int CurrentTrafficSegmentIndex
        {
            get;
            set;
        }

        public int SelectedTrafficSegmentIndex
        {
            get
            {
                return this._model.SelectedTrafficSegmentIndex;
            }
        }

        public bool IsFromTrafficToDetail
        {
            get
            {
                return this._model.IsFromTrafficToDetail;
            }

            set
            {
                this._model.IsFromTrafficToDetail = value;
            }
        }

        public TrafficDetailViewModel()
        {
            IncidentItems = new ObservableCollection<IncidentInfo>();
            this._trafficIncidentImage = new TrafficIncidentImage();
            this._model = NavigationModel.Current;
        }

        public async Task<NavigationResult> GetAvoidSegmentInfoAsync(int segmentIndex)
        {
            NavigationResult nr = await _model.GetAvoidSegmentInfoAsync(segmentIndex);
            return nr;
        }

        public void UpdateTrafficDetailInfo()
        {
            // When the page was not reached from the traffic view, the model is asked to rebuild
            // its traffic summary before the segment list is read.
            if (!IsFromTrafficToDetail)
            {
                this._model.GetTrafficSummaryInfo();
                if (-1 != _model.CurrentIncidentSegmentIndex)
                {
                    int index = this._model.CurrentIncidentSegmentIndex;
                }
            }
            // A negative selected index leaves _curSegmentInfo at whatever segment was loaded
            // before; Convert.ToInt16 throws OverflowException for an index above 32767.
            if (_model.SelectedTrafficSegmentIndex > -1)
            {
                this._curSegmentInfo = this._model.TrafficSegmentList[(Int16)(Convert.ToInt16(this._model.SelectedTrafficSegmentIndex))];
            }

            this.StreetName = this._curSegmentInfo.StreetName;
            this.RouteDist = this._curSegmentInfo.StreetDistance;
            int minSpeed = 0;
            // The minimum shown is always 0 in the segment's lowercased unit, e.g. "0 mph";
            // minSpeed also serves as the lower clamp bound further down.
            this.MinSpeed = GetDisplayableSpeed(minSpeed, this._curSegmentInfo.SpeedUnit.ToLower());
            if (Convert.ToInt16(this._curSegmentInfo.LegFreeSpeed) == 0) //for freeSpeed = 0, don't show maxSpeed .
            {
                this.MaxSpeed = string.Empty;
            }
            else
            {
                int maxSpeed = Convert.ToInt16(this._curSegmentInfo.LegFreeSpeed);
                maxSpeed = UIHelper.AdjustSpeedValue(maxSpeed);
                this.MaxSpeed = GetDisplayableSpeed(maxSpeed, this._curSegmentInfo.SpeedUnit.ToLower());
            }

            int avgSpeed = 0;
            // TryParse leaves avgSpeed at 0 when Speed is not a whole number, which sends that
            // segment to one of the two later branches.
            int.TryParse(this._curSegmentInfo.Speed, out avgSpeed);
            if ((this._curSegmentInfo.Speed != Alrovia.UI.StringResource.GetString("IDS_NA")) && (avgSpeed > 0))
            {
                this.TrafficBarImg = "/Assets/Images/navIcons/traffic_color_bar.png";
                this.AvgBarIcon = "/Assets/Images/navIcons/traffic_slider.png";
                int avgSpeedforSpeed = Convert.ToInt16(this._curSegmentInfo.Speed);
                this.AvgSpeed = StringResource.GetString("IDS_AVG") + GetDisplayableSpeed(avgSpeedforSpeed, this._curSegmentInfo.SpeedUnit.ToLower());
                int freeSpeed = Convert.ToInt16(this._curSegmentInfo.LegFreeSpeed);
                // The slider's position scales the average speed against the free-flow speed
                // across the bar: average 30 and free 60 give 30*432/60 = 216, so barMargin is
                // 216-28 = 188 and textMargin is 216-67 = 149. A free speed of 0 puts the slider
                // at the right end.
                int segmentMargin = (freeSpeed != 0) ? avgSpeed * PageWidth / freeSpeed : PageWidth;
                int barMargin = segmentMargin - AvgBarWidth;
                int textMargin = segmentMargin - AvgTextWidth / 2;
                // The clamps keep both elements on the bar. An average of 70 against a free speed
                // of 60 gives 504, which pins the bar at 404 and the label at 297.
                if (barMargin < minSpeed)
                {
                    barMargin = 0;
                }
                else if (barMargin > (PageWidth - AvgBarWidth))
                {
                    barMargin = (PageWidth - AvgBarWidth);
                }

                if (textMargin < minSpeed)
                {
                    textMargin = 0;
                }
                else if (textMargin > (PageWidth - AvgTextWidth))
                {
                    textMargin = (PageWidth - AvgTextWidth);
                }

                // Only the left edge varies; these comma-separated strings are bound as margins.
                this.AvgBarMargin = barMargin.ToString() + ",0,0,0";
                this.AvgTextMargin = textMargin.ToString() + ",5,0,0";
                this.Description = string.Empty;
                this.DesMargin = new Thickness(0, -20, 0, 0);
            }
            else if ((this._curSegmentInfo.TrafficIncidentList.Count > 0) && (0 == avgSpeed))
            {
                // Reached when the segment has incidents but no positive average speed: the bar is
                // still shown with an "N/A" average at the left edge. Description is left as it
                // was.
                this.TrafficBarImg = "/Assets/Images/navIcons/traffic_color_bar.png";
                this.AvgBarIcon = "/Assets/Images/navIcons/traffic_slider.png";
                this.AvgSpeed = StringResource.GetString("IDS_AVG") + " " + Alrovia.UI.StringResource.GetString("IDS_NA");
                this.AvgBarMargin = "0,0,0,0";
                this.AvgTextMargin = "0,0,0,0";
                this.DesMargin = new Thickness(0, -20, 0, 0);
            }
            else
            {
                // Reached otherwise, for example with no usable speed and no incidents: the speed
                // labels are blanked and the message is moved into place. TrafficBarImg and the
                // two slider margins keep their previous values.
                this.Description = Alrovia.UI.StringResource.GetString("IDS_NO_TRAFFICINFO");
                this.AvgSpeed = string.Empty;
                this.MaxSpeed = string.Empty;
                this.MinSpeed = string.Empty;
                this.AvgBarIcon = string.Empty;
                this.DesMargin = new Thickness(30, -35, 0, 0);
            }

            LoadIncidentsInfo();

            // LoadIncidentsInfo clears the collection first, so this second call rebuilds the same
            // items rather than duplicating them.
            if (this.IsFromTrafficToDetail)
            {
                LoadIncidentsInfo();
            }
        }

        public void UpdateCurrentTrafficSegmentIndex()
        {
            // Takes the first segment flagged as the current street and stops there.
            for (int index = 0; index < this._model.TrafficSegmentList.Count; index++)
            {
                if (this._model.TrafficSegmentList[index].IsCurrentStreet)
                {
                    this.CurrentTrafficSegmentIndex = index;
                    return;
                }
            }
        }

        private string GetDisplayableSpeed(int speed, string speedUnit)
        {
            // Joins the number and unit with one space, e.g. 45 and "mph" give "45 mph".
            StringBuilder displaySpeed = new StringBuilder();
            displaySpeed.Append(speed);
            displaySpeed.Append(" ");
            displaySpeed.Append(speedUnit);
            return displaySpeed.ToString();
        }

        private void LoadIncidentsInfo()
        {
            // Null entries in the segment's incident list are skipped, so the rows can be fewer
            // than the list's Count.
            IncidentItems.Clear();
            IncidentInfo incidentInfo;
            foreach (TrafficIncidentDataInfo item in this._curSegmentInfo.TrafficIncidentList)
            {
                if (null != item)
                {
                    incidentInfo = new IncidentInfo();
                    incidentInfo.IncidentTypeIcon = this._trafficIncidentImage.GetIncidentTypeImage(item.IncidentType);
                    incidentInfo.IncidentDetailInfo = item.IncidentDetail;
                    IncidentItems.Add(incidentInfo);
                }
            }
        }
    }
}
