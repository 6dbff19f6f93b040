/*
 * Defines the string names of the login credential kinds and a data-contract Credential record.
 * The record holds a user name, password, local and global user ids, credential type and login
 * type, and offers a validity check and a reset.
 */
using System;
using System.Runtime.Serialization;

namespace Alrovia.Service.User
{

    /// <summary>
    /// Indicate login actor type
    /// </summary>
    public class CredentialTypeString
    {
        /// <summary>
        /// PTN credential type
        /// </summary>
        public const string CredentialType_PTN = "PTN";

        /// <summary>
        /// EMAIL credential type
        /// </summary>
        public const string CredentialType_EMAIL = "EMAIL";

        /// <summary>
        /// USER_ID credential type
        /// </summary>
        public const string CredentialType_UESRID = "USER_ID";

        /// <summary>
        /// DEVICE_ID credential type
        /// </summary>
        public const string CredentialType_DEVICEID = "DEVICE_ID";

        /// <summary>
        /// MAC_ADDRESS credential type
        /// </summary>
        public const string CredentialType_MACID = "MAC_ADDRESS";
    }

    [DataContract]
    public class Credential
    {
        [DataMember]
        public string Username { get; set; }
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public string LocalUserId { get; set; }
        [DataMember]
        public string GlobalUserId { get; set; }
        [DataMember]
        public CredentialType Type { get; set; }
        [DataMember]
        public LoginType LoginType { get; set; }

        /// <summary>
        /// Every string starts empty rather than null, so a newly built Credential fails isValid
        /// until a name and an id are set.
        /// </summary>
        public Credential()
        {
            Username = string.Empty;
            Password = string.Empty;
            LocalUserId = string.Empty;
            GlobalUserId = string.Empty;
            Type = CredentialType.None;
            LoginType = LoginType.None;
        }

        /// <summary>
        /// Valid only when Username is non-empty and at least one of LocalUserId or GlobalUserId is
        /// non-empty; Password and both type fields are never checked. For example, Username "a"
        /// with only GlobalUserId "7" passes, while Username "a" with both ids empty fails.
        /// </summary>
        public bool isValid()
        {
            if (Username != null && Username.Length > 0)
            {
                if ((LocalUserId != null && LocalUserId.Length > 0) ||
                    (GlobalUserId != null && GlobalUserId.Length > 0))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resets every field except LocalUserId, which keeps its value, so isValid can pass again
        /// after Clear as soon as Username alone is set.
        /// </summary>
        public void Clear()
        {
            Username = string.Empty;
            Password = string.Empty;
            GlobalUserId = string.Empty;
            Type = CredentialType.None;
            LoginType = LoginType.None;
        }
    }
}
