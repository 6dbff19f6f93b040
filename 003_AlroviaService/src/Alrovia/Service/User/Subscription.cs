/*
 * Serializable record of one subscription: Ptn, Userid, offer code, name, price and currency, an
 * expiry stored as a long, and a cancellation flag. The constructor sets every string to empty,
 * the numbers to zero and the flag to false, so an instance created with new has no null strings.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Alrovia.Service.User
{
    [KnownType(typeof(Subscription))]
    [XmlInclude(typeof(Subscription))]
    [DataContract]
    public class Subscription
    {
        [DataMember]
        public string Ptn { get; set; }

        [DataMember]
        public string Userid { get; set; }

        [DataMember]
        public string OfferCode { get; set; }

        [DataMember]
        public string PurchasedOfferName { get; set; }

        [DataMember]
        public double OfferPrice { get; set; }

        [DataMember]
        public string OfferCurrency { get; set; }

        [DataMember]
        public long ExpiredTime { get; set; }

        [DataMember]
        public bool NeedCancelSubscription { get; set; }

        public Subscription()
        {
            this.Ptn = string.Empty;
            this.Userid = string.Empty;
            this.OfferCode = string.Empty;
            this.PurchasedOfferName = string.Empty;
            this.OfferPrice = 0.0;
            this.OfferCurrency = string.Empty;
            this.ExpiredTime = 0L;
            this.NeedCancelSubscription = false;
        }
    }
}
