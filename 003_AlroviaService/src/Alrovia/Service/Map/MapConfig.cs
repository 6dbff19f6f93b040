namespace Alrovia.Service.Map
{
    /// <summary>
    /// One configuration file of the map engine
    /// </summary>
    public class MapConfig
    {
        public MapConfigType Type { get; set; }
        public string FilePath { get; set; }
    }
}
