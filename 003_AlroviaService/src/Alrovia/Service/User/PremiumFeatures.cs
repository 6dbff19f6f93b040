/*
 * Declares string ids for premium features and a serializable Feature record made of an id, a name
 * and a status. A Feature created with new starts with empty strings and Unavailable status.
 * KnownType and XmlInclude register the type for data-contract and XML serialization.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Alrovia.Service.User
{
    internal class PremiumFeatureStrings
    {
        // Premium feature list, in sync with Server side ProfileData_V60_00, not guaranteed to be comprehensive
        internal const string traffic = "FE_MAP_LAYER_TRAFFIC_FLOW";
        internal const string trafficCamera = "FE_MAP_LAYER_CAMERA";
        internal const string turnByTurn = "FE_DYNAMIC_ROUTE";
        internal const string dsr = "FE_DSR";
    }

    [KnownType(typeof(Feature))]
    [XmlInclude(typeof(Feature))]
    [DataContract]
    public class Feature
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public FeatureStatus Status { get; set; }

        public Feature()
        {
            this.Id = string.Empty;
            this.Name = string.Empty;
            this.Status = FeatureStatus.Unavailable;   // default value
        }
    }
}
