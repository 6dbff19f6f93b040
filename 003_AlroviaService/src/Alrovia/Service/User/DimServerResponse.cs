/*
 * Data contracts for a server reply that holds a multiData array, where each item carries a data
 * string, an untyped userProfile and an actionType string.
 */
using System.Runtime.Serialization;

namespace Alrovia.Service.User
{
    [DataContract]
    internal class DimServerResponse
    {
        [DataMember]
        internal ResponseItem[] multiData { get; set; }
    }

    [DataContract]
    internal class ResponseItem
    {
        [DataMember]
        internal string data { get; set; }

        [DataMember]
        internal object userProfile { get; set; }

        [DataMember]
        internal string actionType { get; set; }
    }
}
