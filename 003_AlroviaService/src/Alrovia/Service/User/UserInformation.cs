/*
 * Holds the user's profile fields as a data contract, each starting as an empty string, plus a
 * change flag that UserPreference.SetPreference raises when a field is edited and
 * SaveUserInfoToLocal checks before persisting.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Alrovia.Service.User
{
    [DataContract]
    public class UserInformation
    {
        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string CSRID { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public string MobileOperator { get; set; }

        /// <summary>
        /// XmlIgnore keeps this flag out of XmlSerializer output, and without DataMember the data
        /// contract serializer skips it too.
        /// </summary>
        [XmlIgnore]
        public bool IsUserInfoChangedInClient { get; set; }
        
        internal const string userName = "USERNAME";
        internal const string firstName = "FIRSTNAME";
        internal const string lastName = "LASTNAME";
        internal const string emailAddress = "EMAIL";
        internal const string syncPoisFlag = "SYNC_RECENT_FAVS";
        internal const string csrId = "CSRID";

        public UserInformation()
        {
            this.FirstName = string.Empty;
            this.LastName = string.Empty;
            this.UserName = string.Empty;
            this.Email = string.Empty;
            this.CSRID = string.Empty;
            this.Phone = string.Empty;
            this.MobileOperator = string.Empty;
            this.IsUserInfoChangedInClient = false;
        }
    }
}
