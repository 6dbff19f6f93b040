/*
 * Holds the support HTML for SupportInfoPage. LoadSupportInfo copies the help service's text into
 * SupportInfo only when it is non-null and non-empty; otherwise it leaves the previous value (null
 * on a new instance).
 */
using Alrovia.UI.Application;

namespace Alrovia.UI.About
{
    using Alrovia.Service.Help;

    public class SupportInfoViewModel : ViewModel
    {
        public string SupportInfo { get; set; }

        public SupportInfoViewModel()
        {    
        }

        public void LoadSupportInfo()
        {
            if (HelpService.GetSupportInfo() != null)
            {
                if (HelpService.GetSupportInfo().Length > 0)
                {
                    this.SupportInfo = HelpService.GetSupportInfo();
                }
            }
        }
    }
}
