namespace Alrovia.UI.Navigation
{
    /// <summary>
    /// Define how to avoid the blocked things when drive.
    /// </summary>
    public enum NavigationAvoidStyle
    {
        /// <summary>
        /// Avoid the traffic blocking.
        /// </summary>
        AvoidTraffic = 0,

        /// <summary>
        /// Avoid the toll blocking.
        /// </summary>
        AvoidTolls,

        /// <summary>
        /// Use the car pool lands.
        /// </summary>
        UseCarpoolLanes
    }
}
