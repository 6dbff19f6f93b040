/*
 * Holds client setting properties as a serializable list, plus two static flags shared by every
 * instance that mark client-side edits not yet synced.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Alrovia.Service.ProtoGens;

namespace Alrovia.Service.User
{
    [DataContract]
    internal class ClientSettingData
    {
        internal static bool IsChangedInClient { get; set; }
        internal static bool IsLanguageChangedInClient { get; set; }

        [DataMember]
        internal List<Alrovia.Service.ProtoGens.Property> Data { get; set; }

        internal ClientSettingData()
        {
            this.Data = new List<Alrovia.Service.ProtoGens.Property>();
        }
        
        /// <summary>
        /// Appends to the current list rather than replacing it, so existing entries stay.
        /// </summary>
        internal void CopyFrom(ClientSettingData data)
        {
            foreach (var item in data.Data)
            {
                this.Data.Add(item);
            }
        }
    }
}
