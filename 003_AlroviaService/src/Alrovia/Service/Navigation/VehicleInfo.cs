namespace Alrovia.Service.Navigation
{
    /// <summary>
    /// The vehicle as the navigation engine last reported it
    /// </summary>
    public class VehicleInfo
    {
        /// <summary>
        /// Heading in degrees from north
        /// </summary>
        public float VehicleHeading { get; set; }

        /// <summary>
        /// Speed in meters per second
        /// </summary>
        public float VehicleSpeed { get; set; }

        public bool IsOverSpeed { get; set; }
        public NavigationVehicleStatus NavigationStatus { get; set; }
    }
}
