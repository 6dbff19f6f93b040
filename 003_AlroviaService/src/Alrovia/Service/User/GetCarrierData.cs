/*
 * Data contracts for two server replies, one with a carrier string and one with a ptn string, each
 * with an integer status and an untyped errorMsg.
 */
using System.Runtime.Serialization;

namespace Alrovia.Service.User
{
    [DataContract]
    internal class SearchCarrierData
    {
        [DataMember]
        internal string carrier { get; set; }

        [DataMember]
        internal int status { get; set; }

        [DataMember]
        internal object errorMsg { get; set; }
    }

    [DataContract]
    internal class GetPtnData
    {
        [DataMember]
        internal string ptn { get; set; }

        [DataMember]
        internal int status { get; set; }

        [DataMember]
        internal object errorMsg { get; set; }
    }
}
