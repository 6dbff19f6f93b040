namespace Alrovia.UI.Settings
{
    /// <summary>
    /// Values of the map type setting beyond the service's MapStyle (MapStyle2D = 1, MapStyle3D = 2)
    /// </summary>
    public enum MapTypeSetting
    {
        /// <summary>
        /// the downloaded (offline) hybrid map
        /// </summary>
        Hybrid = 3
    }
}
