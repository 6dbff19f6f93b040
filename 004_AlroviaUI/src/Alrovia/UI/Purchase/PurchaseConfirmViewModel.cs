/*
 * Sends the purchase request for the current session's offer code, with an optional store receipt,
 * through the current user's PurchaseAsync and returns that result unchanged.
 */
using System;
using System.Windows;
using Alrovia.Service;
using Alrovia.UI.Controls;
using System.Threading.Tasks;
using Alrovia.UI.Application;

namespace Alrovia.UI.Purchase
{
    public class PurchaseConfirmViewModel : ViewModel
    {
        public PurchaseConfirmViewModel()
            : base()
        {
        }

        public async Task<AsyncOperationResult> OnPurchaseAsync( string receipt = null )
        {
            string offerCode = string.Empty;
            // With no session the offer code stays empty instead of failing.
            if (PurchaseSession.Current != null)
            {
                offerCode = PurchaseSession.Current.OffCode;
            }

            AsyncOperationResult result = await Alrovia.Service.User.User.Current.PurchaseAsync(offerCode, receipt);
            return result;
        }
    }
}
