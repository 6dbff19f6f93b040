namespace Alrovia.Service.Map
{
    /// <summary>
    /// A traffic incident tapped on the map
    /// </summary>
    public class MapIncident
    {
        public string CrossStreet { get; set; }
        public string Message { get; set; }
    }
}
