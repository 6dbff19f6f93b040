using Alrovia.Service;

namespace Alrovia.Data.Serializer
{
    /// <summary>
    /// Static audio ids by what they say
    /// </summary>
    public class StaticAudio
    {
        public const int NO_REPORTED_INCIDENTS_IN_THE_TRAFFIC_VALUE = StaticAudioID.TRAFFIC_NO_INCIDENT_SEGMENT;
    }
}
