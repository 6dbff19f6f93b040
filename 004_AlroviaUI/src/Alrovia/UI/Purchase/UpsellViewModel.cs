/*
 * Backs the premium-features upsell screen: it sets a localized title, fetches the current user's
 * purchase options and hands the screen a reformatted copy of them. GetPurchaseOptionAsync passes
 * the service response through FormatOptionName, which copies every option before rewriting names,
 * so the response's own objects keep their original values. The chosen option's codes go into the
 * shared PurchaseSession, and CheckStorePurchase separately forwards a pending store purchase to
 * the user service when one needs syncing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Alrovia.UI.Application;
using Alrovia.Service.User;
using System.Windows;
using System.Threading.Tasks;
using Alrovia.Service;

namespace Alrovia.UI.Purchase
{
    public class UpsellViewModel : ViewModel
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }
        /// <summary>
        /// Constructs a new instance of <see cref="UpsellViewModel"/>.
        /// </summary>
        public UpsellViewModel()
        {
            this.Title = StringResource.GetString("IDS_PREMIUM_FEATURES");
        }
        public async Task<PurchaseOptionsResult> GetPurchaseOptionAsync()
        {
            var response = await User.Current.GetPurchaseOptionsAsync();
            return FormatOptionName(response);
        }
        /// <summary>
        /// Builds a new result instead of editing the response. On failure it carries only
        /// IsSuccessful and Error, plus an empty, non-null option list. On success it copies each
        /// option field by field, then rewrites each copy's Name and isWrapper.
        /// </summary>
        private PurchaseOptionsResult FormatOptionName(PurchaseOptionsResult response)
        {
            PurchaseOptionsResult rst = new PurchaseOptionsResult();
            rst.PurchaseOptions = new List<PurchaseOption>();
            rst.IsSuccessful = response.IsSuccessful;
            if (rst.IsSuccessful == false)
            {
                rst.Error = response.Error;
            }
            else
            {
                foreach (PurchaseOption item in response.PurchaseOptions)
                {
                    PurchaseOption newItem = new PurchaseOption()
                    {
                        Currency = item.Currency,
                        Id = item.Id,
                        Description = item.Description,
                        Name = item.Name,
                        SocCode = item.SocCode,
                        PriceUnit = item.PriceUnit,
                        Price = item.Price,
                        BillingSourceType = item.BillingSourceType,
                        isWrapper = item.isWrapper
                    };
                    rst.PurchaseOptions.Add(newItem);
                }

                foreach (PurchaseOption item in rst.PurchaseOptions)
                {
                    string name = item.Name;
                    // Only the span from the first '<' to the first '>' is used. startIndex > 0
                    // means a name that begins with '<' is left as it is.
                    int startIndex = name.IndexOf("<");
                    int endIndex = name.IndexOf(">");
                    string outPut = string.Empty;

                    if (startIndex > 0 && endIndex > startIndex)
                    {
                        // Example: "Premium<br>Monthly" gives startIndex 7 and endIndex 10, so
                        // outPut is "<br>". The name becomes "Premium\r\nMonthly" and isWrapper
                        // becomes true. Replace swaps every occurrence of that same tag text, not
                        // just the first one.
                        outPut = name.Substring(startIndex, endIndex - startIndex + 1);
                    }
                    if (outPut.Length > 0)
                    {
                        item.Name = name.Replace(outPut, "\r\n");
                        item.isWrapper = true;
                    }
                    else
                    {
                        // Without a tag, isWrapper is set to false even if the service sent true.
                        item.Name = name;
                        item.isWrapper = false;
                    }

                    // The match ignores case and looks at the name after the tag has been
                    // replaced. The asterisk is added only when IsATTNav is set.
                    if (item.Name.ToLower().Contains("free") || item.Name.ToLower().Contains("gratis"))
                    {
                        if (AlroviaApplication.Current.IsATTNav)
                        {
                            item.Name = item.Name + "*";
                        }
                    }

                    // For WINDOWS_MARKET options whose name contains '*' anywhere, the last
                    // character is removed. When the asterisk was added just above, that last
                    // character is the asterisk.
                    if (item.Name.Contains("*")
                        && item.BillingSourceType!=null
                        && item.BillingSourceType =="WINDOWS_MARKET")
                    {
                        int index = item.Name.Length - 1;
                        item.Name = item.Name.Remove(index);
                    }
                }
            }
            return rst;
        }

        /// <summary>
        /// Writes into the PurchaseSession.Current singleton, so later purchase steps that read the
        /// session see these values until the next call.
        /// </summary>
        public void SetPurchaseOptionParam(string offerCode, string billingType, string socCode)
        {
            PurchaseSession.Current.OffCode = offerCode;
            PurchaseSession.Current.BillingSourceType = billingType;
            PurchaseSession.Current.SocCode = socCode;
        }

        /// <summary>
        /// Returns null when no sync is needed or no purchase ID comes back. Otherwise it returns
        /// the result of PurchaseAsync. Each sync replaces StorePurchase.Current with a new
        /// instance, whose status check feeds SyncUpStorePurchase and whose Receipt is sent with
        /// the ID.
        /// </summary>
        public async Task<AsyncOperationResult> CheckStorePurchase(PurchaseOptionsResult result)
        {
            AsyncOperationResult syncresult = null;
            if (User.Current.NeedSyncUpStorePurchase())
            {
                StorePurchase.Current = new StorePurchase();
                string storestatus = StorePurchase.Current.CheckStorePurchaseStatus();
                string purchaseID = StorePurchase.Current.SyncUpStorePurchase(result, storestatus);
                if (purchaseID != null && purchaseID.Length > 0)
                {
                    syncresult = await User.Current.PurchaseAsync(purchaseID, StorePurchase.Current.Receipt);
                    return syncresult;
                }
            }
            return syncresult;
        }
       
    }
}
