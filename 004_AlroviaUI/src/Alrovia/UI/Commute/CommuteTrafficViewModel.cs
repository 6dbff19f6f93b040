/*
 * Turns one TrafficSegment from CommuteTrafficSession.Current into display strings, bar margins
 * and an incident list for data binding. LoadTrafficData is the single entry point and sets each
 * bindable property in turn. Every setter raises PropertyChanged with the property's name, so the
 * bound view refreshes. Speeds and distance follow the user's distance unit preference. The
 * average speed also positions an arrow and its label along a bar, and an empty incident list
 * plays an audio prompt.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Alrovia.Data.Serializer;
using Alrovia.Foundation.Media;
using Alrovia.Service;
using Alrovia.Service.Navigation;
using Alrovia.Service.User;
using Alrovia.UI.Application;
using System.Windows;

namespace Alrovia.UI.Commute
{
    /// <summary>
    /// View model of traffic list item
    /// </summary>
    public class CommuteAlertTrafficIncident
    {
        /// <summary>
        /// Incident image
        /// </summary>
        public string IncidentImage { set; get; }

        /// <summary>
        /// Incident message
        /// </summary>
        public string IncidentMessage { set; get; }
    }

    /// <summary>
    /// View model of Traffic
    /// </summary>
    public class CommuteTrafficViewModel : ViewModel
    {
        /// <summary>
        /// The Ratio between kilometer to mile
        /// The return value when convert kilometer to mile
        /// </summary>
        private const double RatioKilometerToMile = 0.62137119223733;

        /// <summary>
        /// Street name
        /// </summary>
        private string _streetName;

        /// <summary>
        /// Route Distance
        /// </summary>
        private string _routeDist;

        /// <summary>
        /// Slowest speed
        /// </summary>
        private string _minSpeed;

        /// <summary>
        /// Fatest speed
        /// </summary>
        private string _maxSpeed;

        /// <summary>
        /// Left margin of the average-speed arrow on the speed bar, computed in LoadTrafficData.
        /// </summary>
        private Thickness _avgBarMargin;

        /// <summary>
        /// Left and top margin of the average-speed label, computed alongside AvgBarMargin.
        /// </summary>
        private Thickness _avgTextMargin;

        /// <summary>
        /// Average speed on the street
        /// </summary>
        private string _avgSpeed;

        /// <summary>
        /// Incidents on the street
        /// </summary>
        private ObservableCollection<CommuteAlertTrafficIncident> _incidentItems;

        /// <summary>
        /// Street name
        /// </summary>
        public string StreetName
        {
            set
            {
                this._streetName = value;
                this.OnPropertyChanged("StreetName");
            }
            get
            {
                return this._streetName;
            }
        }

        /// <summary>
        /// Route distance
        /// </summary>
        public string RouteDist
        {
            set
            {
                this._routeDist = value;
                this.OnPropertyChanged("RouteDist");
            }
            get
            {
                return this._routeDist;
            }
        }

        /// <summary>
        /// Slowest speed
        /// </summary>
        public string MinSpeed
        {
            set
            {
                this._minSpeed = value;
                this.OnPropertyChanged("MinSpeed");
            }
            get
            {
                return this._minSpeed;
            }
        }

        /// <summary>
        /// Fastest speed
        /// </summary>
        public string MaxSpeed
        {
            set
            {
                this._maxSpeed = value;
                this.OnPropertyChanged("MaxSpeed");
            }
            get
            {
                return this._maxSpeed;
            }
        }

        public Thickness AvgBarMargin
        {
            set
            {
                this._avgBarMargin = value;
                this.OnPropertyChanged("AvgBarMargin");
            }
            get
            {
                return this._avgBarMargin;
            }
        }

        public Thickness AvgTextMargin
        {
            set
            {
                this._avgTextMargin = value;
                this.OnPropertyChanged("AvgTextMargin");
            }
            get
            {
                return this._avgTextMargin;
            }
        }

        /// <summary>
        /// Average speed
        /// </summary>
        public string AvgSpeed
        {
            set
            {
                this._avgSpeed = value;
                this.OnPropertyChanged("AvgSpeed");
            }
            get
            {
                return this._avgSpeed;
            }
        }

        /// <summary>
        /// Incidents on this street
        /// </summary>
        public ObservableCollection<CommuteAlertTrafficIncident> IncidentItems
        {
            set
            {
                // Replacing the whole collection raises IncidentItems, so bindings switch to the
                // new list. Adding items to the collection raises the collection's own change
                // events instead.
                this._incidentItems = value;
                this.OnPropertyChanged("IncidentItems");
            }
            get
            {
                return this._incidentItems;
            }
        }

        /// <summary>
        /// Format traffic instance to UI data
        /// </summary>
        public void LoadTrafficData(int index)
        {
            // Requires Current and Traffics to be set. ElementAt throws
            // ArgumentOutOfRangeException when index is outside the list.
            TrafficSegment traffic = CommuteTrafficSession.Current.Traffics.ElementAt(index);
            // isKilometer is true exactly when the user's DistanceUnit is Miles. That is the case
            // in which speeds are scaled by RatioKilometerToMile and true is passed to the
            // UIHelper formatters.
            bool isKilometer = Alrovia.Service.User.MeasurementUnit.Miles == Alrovia.Service.User.User.Current.Preferences.DistanceUnit;
            
            // handle slowest speed
            int intMinSpeed = (isKilometer) ? Convert.ToInt16((double)traffic.SlowestSpeed * RatioKilometerToMile) : Convert.ToInt16(traffic.SlowestSpeed);

            // Convert.ToInt16 rounds to the nearest integer, so a SlowestSpeed of 100 gives 62.137
            // and becomes 62. Only this slowest value is floored at zero; the fastest speed is
            // not.
            if (intMinSpeed < 0)
                intMinSpeed = 0;

            this.MinSpeed = UIHelper.GetDisplaySpeedWithUnit(intMinSpeed, isKilometer);

            // handle fastest speed
            int intMaxSpeed = (isKilometer) ? Convert.ToInt16((double)traffic.FreeFlowSpeed * RatioKilometerToMile) : Convert.ToInt16(traffic.FreeFlowSpeed);
            // FreeFlowSpeed serves as the fastest speed and, as intMaxSpeed, as the full scale of
            // the bar when the average arrow is placed.
            this.MaxSpeed = UIHelper.GetDisplaySpeedWithUnit(intMaxSpeed, isKilometer);
            
            // handle street name
            this.StreetName = traffic.StreetName;
            
            // handle route distance
            string speed = string.Empty;
            string unit = string.Empty;
            // The helper returns the number and the unit separately. The unit is lower-cased and
            // appended with no space in between.
            UIHelper.ConvertMeterToDisplayDistance(isKilometer, traffic.Distance, out speed, out unit);
            this.RouteDist = speed + unit.ToLower();
            
            // handle average speed
            int arrowDistanceX = 28;
            int textDistanceX = 135;
            // limitX is the position that an average equal to intMaxSpeed maps to. arrowDistanceX
            // is subtracted from that point for the arrow's margin, and half of textDistanceX for
            // the label's, which centres a label of that width on the point.
            int limitX = 432;

            // A zero or negative average is shown as not available, and both margins reset to
            // zero.
            if (traffic.AverageSpeed > 0)
            {
                int intAvgSpeed = (isKilometer) ? Convert.ToInt16(traffic.AverageSpeed * RatioKilometerToMile) : Convert.ToInt16(traffic.AverageSpeed);
                this.AvgSpeed = StringResource.GetString("IDS_AVG") + UIHelper.GetDisplaySpeedWithUnit(intAvgSpeed, isKilometer);

                // The average is scaled linearly onto 0..limitX. With avg 30 and max 60, arrowX =
                // 30 × 432 / 60 = 216, so the arrow margin is 216 − 28 = 188 and the label margin
                // is 216 − 67 = 149 (135 / 2 is 67 in integer division). A zero max speed puts the
                // arrow at limitX.
                int arrowX = (intMaxSpeed != 0) ? intAvgSpeed * limitX / intMaxSpeed : limitX;
                int arrowMarginLeft = arrowX - arrowDistanceX;
                int textMarginLeft = arrowX - textDistanceX / 2;

                // An arrow margin below the segment's SlowestSpeed value becomes 0, and the upper
                // cap is 432 − 28 = 404. Avg 70 with max 60 gives arrowX 504, so the arrow margin
                // is capped at 404.
                if (arrowMarginLeft < traffic.SlowestSpeed)
                    arrowMarginLeft = 0;
                else if (arrowMarginLeft > limitX - arrowDistanceX)
                    arrowMarginLeft = limitX - arrowDistanceX;

                // The label is capped at 432 − 135 = 297, so its right edge stays within limitX.
                // With arrowX 504 the label margin of 437 becomes 297.
                if (textMarginLeft < traffic.SlowestSpeed)
                    textMarginLeft = 0;
                else if (textMarginLeft > limitX - textDistanceX)
                    textMarginLeft = limitX - textDistanceX;

                this.AvgBarMargin = new Thickness(arrowMarginLeft, 0, 0, 0);
                // The label gets a top margin of 5; the arrow gets none.
                this.AvgTextMargin = new Thickness(textMarginLeft, 5, 0, 0);
            }
            else
            {
                // The not-available text is joined with a space, whereas the numeric branch
                // appends the helper's string directly after IDS_AVG.
                this.AvgSpeed = StringResource.GetString("IDS_AVG") + " " + StringResource.GetString("IDS_NA");
                this.AvgBarMargin = new Thickness(0, 0, 0, 0);
                this.AvgTextMargin = new Thickness(0, 0, 0, 0);
            }
            
            // handle incidents
            this.IncidentItems = new ObservableCollection<CommuteAlertTrafficIncident>();
            // A new collection is built on every call, so items from an earlier load never remain.
            for (int i = 0; i < traffic.Incidents.Count; i++)
            {
                CommuteAlertTrafficIncident trafficIncident = new CommuteAlertTrafficIncident();
                trafficIncident.IncidentMessage = traffic.Incidents[i].Description;
                // Each of the six listed types maps to its own icon path. Any other type leaves
                // IncidentImage null, and the row is still added.
                switch (traffic.Incidents[i].Type)
                {
                    case (IncidentType.ACCIDENT):
                        trafficIncident.IncidentImage = "/Assets/Images/navIcons/traffic_accident_unfocused.png";
                        break;
                    case (IncidentType.CONGESTION):
                        trafficIncident.IncidentImage = "/Assets/Images/navIcons/traffic_congestion_unfocused.png";
                        break;
                    case (IncidentType.HAZARD):
                        trafficIncident.IncidentImage = "/Assets/Images/navIcons/traffic_warning_unfocused.png";
                        break;
                    case (IncidentType.ROADWORK):
                        trafficIncident.IncidentImage = "/Assets/Images/navIcons/traffic_construction_unfocused.png";
                        break;
                    case (IncidentType.POLICE):
                        trafficIncident.IncidentImage = "/Assets/Images/navIcons/speed_trap_icon_unfocused.png";
                        break;
                    case (IncidentType.CAMERA):
                        trafficIncident.IncidentImage = "/Assets/Images/navIcons/speed_camera_icon_unfocused.png";
                        break;
                }
                this.IncidentItems.Add(trafficIncident);
            }
            // A segment with no incidents plays the audio prompt with FlushAndPlayActiveAudio, and
            // it does so on every load.
            if (this.IncidentItems.Count == 0)
            {
                AudioPlayer.Current.Play(StaticAudioID.GetStaticAudioTrack(StaticAudio.NO_REPORTED_INCIDENTS_IN_THE_TRAFFIC_VALUE), AudioPlayOption.FlushAndPlayActiveAudio);
            }
        }   
    }
}
