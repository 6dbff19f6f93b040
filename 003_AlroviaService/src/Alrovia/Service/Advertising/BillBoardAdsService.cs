/*
 * Turns the event-based BillBoardAdsHelper into a Task. The task body subscribes a success and an
 * error handler, starts the helper request, then blocks until one handler fills the result and
 * signals. Each handler removes both subscriptions before signaling, so later helper events do not
 * touch a finished call.
 */
using System;
using Alrovia.Foundation.Primitives;
using System.Threading.Tasks;
using System.Threading;
using Alrovia.Foundation;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Network.Manager;
using Alrovia.Service.Navigation;

namespace Alrovia.Service.Advertising
{
    /// <summary>
    /// BillBoardAd result class
    /// </summary>
    public class BillBoardAdsResult:AsyncOperationResult
    {
        public BillBoardAds BillBoardAd { get; set; }
    }

    /// <summary>
    /// Service for BillBoardAd
    /// </summary>
    public static class BillBoardAdsService
    {
        /// <summary>
        /// One helper instance shared by every call to GetBillBoardAdsAsync.
        /// </summary>
        private static BillBoardAdsHelper _helper = new BillBoardAdsHelper();

        /// <summary>
        /// Requests the billboard ad for the given route.
        /// </summary>
        /// <param name="route">The route</param>
        /// <returns>A BillBoardAdsResult object.</returns> 
        public static Task<BillBoardAdsResult> GetBillBoardAdsAsync(Route route)
        {
            // Created and started explicitly so the blocking wait below runs on the task
            // scheduler, not on the caller's thread.
            Task<BillBoardAdsResult> getBillBoardAdsTask = new Task<BillBoardAdsResult>(() =>
            {
                BillBoardAdsResult result = new BillBoardAdsResult();
                var done = new ManualResetEventSlim(false);
                // Declared as null first so the lambda can refer to itself when unsubscribing.
                EventHandler<Advertising.BillBoardAds> ok = null;

                EventHandler fail = null;
                ok = (object sender, Advertising.BillBoardAds ad) =>
                {
                    _helper.GotBillBoardAds -= ok;
                    _helper.ErrorOccurred -= fail;
                    // A null ad counts as failure, the same as the error event.
                    if( ad != null )
                    {
                        result.IsSuccessful = true;
                        result.BillBoardAd = ad;
                        
                    }
                    else
                    {
                        result.IsSuccessful = false;
                    }
                    done.Set();
                };

                fail = (object sender, EventArgs arg) =>
                {
                    _helper.ErrorOccurred -= fail;
                    _helper.GotBillBoardAds -= ok;
                    result.IsSuccessful = false;
                    done.Set();
                };

                _helper.GotBillBoardAds += ok;
                _helper.ErrorOccurred += fail;
                _helper.GetBillBoardAds(route);
                // Blocks until a handler calls Set; if the helper raises neither event, the task
                // never completes.
                done.Wait();

                return result;
            });
            
            getBillBoardAdsTask.Start();
            return getBillBoardAdsTask;
        }
    }
}
