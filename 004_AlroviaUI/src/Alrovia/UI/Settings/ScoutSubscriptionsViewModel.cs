/*
 * Turns the subscriptions cached on User.Current into display rows for the subscriptions page.
 * CreateSubscriptionItems clears and refills the observable list, mapping each Subscription to a
 * SubscriptionItem with a label, a currency-prefixed price, an expiry text and the fields the
 * cancel flow needs. SyncSubscriptionEventArgs carries an error message text.
 */
using System;
using System.Collections.ObjectModel;

using Alrovia.UI.Application;
using Alrovia.Service;
using Alrovia.Service.Map;
using Alrovia.Service.User;
using System.Windows;

using Alrovia.Foundation;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Network;

namespace Alrovia.UI.Settings
{
    public class SyncSubscriptionEventArgs : EventArgs
    {
        public String errorMessage { get; set; }

        public SyncSubscriptionEventArgs()
        {
        }
    }  

    class ScoutSubscriptionsViewModel : ViewModel
    {
        public ObservableCollection<SubscriptionItem> SubscriptionItems { get; set; }
        
        private bool _subscriptionListVisible;
        public bool SubscriptionListVisible
        {
            get { return _subscriptionListVisible; }
            set
            {
                _subscriptionListVisible = value;
                OnPropertyChanged("SubscriptionListVisible");
            }
        }

        public ScoutSubscriptionsViewModel()
        {
            this.SubscriptionItems = new ObservableCollection<SubscriptionItem>();
            this.SubscriptionListVisible = false;
        }

        public void CreateSubscriptionItems()
        {
            // The flag is only raised here; an empty list leaves it as it was, which is false for
            // a new model.
            if (User.Current.SubscriptionInfo.Allsubscriptions.Count > 0)
            {
                this.SubscriptionListVisible = true;
            }
            
            this.SubscriptionItems.Clear();
            foreach (Subscription subscription in User.Current.SubscriptionInfo.Allsubscriptions)
            {
                SubscriptionItem subscriptionItem = new SubscriptionItem();

                // A Ptn starting with "01" or "001" is shown as a localized label instead of its
                // raw value.
                if ((subscription.Ptn.IndexOf("01") == 0) || (subscription.Ptn.IndexOf("001") == 0))
                {
                    subscriptionItem.Ptn = StringResource.GetString("IDS_SCOUT_PLUS");
                }
                else
                {
                    subscriptionItem.Ptn = subscription.Ptn;
                }

                string priceCurrency = string.Empty;
                // Unknown or null currency codes fall back to "$"; for example GBP with an
                // OfferPrice of 4.99 gives "£4.99".
                switch (subscription.OfferCurrency)
                {
                    case "USD":
                        priceCurrency = "$";
                        break;
                    case "GBP":
                        priceCurrency = "£";
                        break;
                    case "EUR":
                        priceCurrency = "€";
                        break;
                    default:
                        priceCurrency = "$";
                        break;
                }
                priceCurrency = priceCurrency + subscription.OfferPrice;
                subscriptionItem.Price = priceCurrency;
                
                string expireTime = string.Empty;
                // ExpiredTime is read as milliseconds since 1 January 1970: each millisecond is
                // 10,000 ticks added to the epoch's ticks, so 86,400,000 lands on 2 January 1970.
                long lExpireTime = subscription.ExpiredTime* 10000 + new DateTime(1970, 1, 1).Ticks;

                // Logs the computed expiry date before the display text is chosen.
                ClientLog.GetInstance().AddLog("ExpireDate = " + (new DateTime(lExpireTime)).ToString("MM/dd/yyyy"));

                // never expire plans are set to the expireTime with the value of (currentTime + 10 years)
                if (lExpireTime > (DateTime.Now.Ticks + (new DateTime(11, 1, 1).Ticks)))
                {
                    // new DateTime(11, 1, 1).Ticks is the span of ten years from year 1, so any
                    // expiry more than about ten years past now counts as never expiring.
                    expireTime = StringResource.GetString("IDS_NEVER_EXPIRE");
                }
                else
                {
                    // The date is formatted as "MMM d yyyy" under the current culture, after the
                    // localized prefix and a colon.
                    expireTime = string.Format("{0}: {1}", StringResource.GetString("IDS_EXPIRES_ON"),
                        (new DateTime(lExpireTime)).ToString("MMM d yyyy"));
                }
                subscriptionItem.ExpireTime = expireTime;
                // These copied fields feed the page's cancel checks and its service call.
                subscriptionItem.HasCancelOption = subscription.NeedCancelSubscription;
                subscriptionItem.OfferCode = subscription.OfferCode;
                subscriptionItem.UserId = subscription.Userid;

                this.SubscriptionItems.Add(subscriptionItem);
            }
        }
    }  
}
