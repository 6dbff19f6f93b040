/*
 * A setting entry that both DataContract and XmlSerializer can serialize. It holds an id, the
 * current value with the name shown for it, and the PreferenceValue choices.
 * UserHelper.SetUserPreferenceItemData fills CurrentValue and CurrentDisplayName from the server's
 * setting values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Alrovia.Service.User
{
    /// <summary>
    /// One setting of a preference category: its id, its current value and the values it may take.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PreferenceItem))]
    [XmlInclude(typeof(PreferenceItem))]
    public class PreferenceItem
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string CurrentValue { get; set; }

        [DataMember]
        public string CurrentDisplayName { get; set; }

        [DataMember]
        public List<PreferenceValue> Values { get; set; }

        [DataMember]
        public bool IsDontDisplayInUI { get; set; }

        /// <summary>
        /// UserHelper sets this to true when it creates an item for a setting value that no
        /// category held.
        /// </summary>
        [DataMember]
        public bool IsFromServer { get; set; }

        public PreferenceItem()
        {
            // An item carries id -1000 until an id is assigned.
            this.Id = -1000;
            this.CurrentValue = string.Empty;
            this.CurrentDisplayName = string.Empty;
            this.Values = new List<PreferenceValue>();
            this.IsDontDisplayInUI = false;
            this.IsFromServer = false;
        }
    }
}
