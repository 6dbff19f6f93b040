using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Alrovia.Service.User
{
    /// <summary>
    /// One value a preference item may take, with the name shown for it.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PreferenceValue))]
    [XmlInclude(typeof(PreferenceValue))]
    public class PreferenceValue
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }

        public PreferenceValue()
        {
            this.Name = string.Empty;
            this.Value = string.Empty;
        }
    }
}
