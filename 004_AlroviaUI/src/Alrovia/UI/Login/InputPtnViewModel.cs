/*
 * Backs the phone number page with a Title bound through property change notification. It also
 * wraps the current user's carrier lookup and SMS code request as awaitable calls the page retries
 * and interprets.
 */
using System;
using System.Threading.Tasks;
using Alrovia.UI.Application;
using Alrovia.Service.User;


namespace Alrovia.UI.Login
{
    public class InputPtnViewModel : ViewModel
    {
        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string CarrierCode
        {
            get;
            set;
        }

        public void OnLoad()
        {
            // Title is the application name in upper case, set when the page loads rather than at
            // construction.
            this.Title = AlroviaApplication.Current.ApplicationName.ToUpper(); ;
        }

        /// <summary>
        /// GetCarrierAsync
        /// </summary>
        /// <returns></returns>
        public async Task<SearchCarrierResult> GetCarrierAsync()
        {
            // Returns the result unchanged, including any error, so the page can test for
            // NetworkAbortError and retry.
            SearchCarrierResult result = await User.Current.GetCarrierAsync();
            return result;
        }

        /// <summary>
        /// GetVerificationCodeAsync
        /// </summary>
        /// <returns></returns>
        public async Task<GetVerificationCodeResult> GetVerificationCodeAsync()
        {
            GetVerificationCodeResult result = await User.Current.GetVerificationCodeSMSAsync();
            return result;
        }
    }
}
