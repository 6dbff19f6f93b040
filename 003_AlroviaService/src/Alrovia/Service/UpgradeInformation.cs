/*
 * Serializable upgrade notice holding the upgrade type, target version and build number,
 * defaulting to UpgradeType.No with empty strings; the two string constants hold the FORCE and
 * OPTIONAL upgrade labels.
 */
namespace Alrovia.Service
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Alrovia.Service.User;

    [DataContract]
    [XmlInclude(typeof(UpgradeInformation))]
    [KnownType(typeof(UpgradeInformation))]
    public class UpgradeInformation
    {
        public const string forcedUpgrade = "FORCE";
        public const string optionalUpgrade = "OPTIONAL";

        [DataMember]
        public UpgradeType Type { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public string BuildNumber { get; set; }

        public UpgradeInformation()
        {
            Type = UpgradeType.No;
            Version = string.Empty;
            BuildNumber = string.Empty;
        }        
    }
}
