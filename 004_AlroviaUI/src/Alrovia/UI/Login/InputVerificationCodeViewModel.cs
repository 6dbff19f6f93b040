/*
 * Supplies the verification code page with a Title and a Description that embed the phone number
 * entered earlier. The same SMS code request is exposed so that page can ask for a new code.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Alrovia.UI.Application;
using Alrovia.UI;
using Alrovia.Service;
using Alrovia.Service.User;

namespace Alrovia.UI.Login
{
    public class InputVerificationCodeViewModel : ViewModel
    {
        private string _title;
        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                this._title = value;
                this.OnPropertyChanged("Title");
            }
        }

        private string _description;
        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                this._description = value;
                this.OnPropertyChanged("Description");
            }
        }

        public void OnLoad()
        {
            this.Title = AlroviaApplication.Current.ApplicationName.ToUpper();
            // Depends on User.Current.Id having been set on the phone number page; the number is
            // formatted for display between two localized text pieces.
            this.Description = StringResource.GetString("IDS_MESSAGE_LOGIN_ENTER_YOUR_CODE_FIRST") + PhoneNumberFormatter.ToUSADisplayFormat(User.Current.Id) + StringResource.GetString("IDS_MESSAGE_LOGIN_ENTER_YOUR_CODE_SECOND");
        }

        public async Task<AsyncOperationResult> GetVerificationCodeAsync()
        {
            // Returned as the base AsyncOperationResult type, so callers see only the shared
            // result fields.
            GetVerificationCodeResult result = await User.Current.GetVerificationCodeSMSAsync();
            return result;
        }
    }
}
