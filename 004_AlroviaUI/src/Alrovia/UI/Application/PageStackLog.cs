using System.Text;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Alrovia.Foundation.IO;

namespace Alrovia.UI.Application
{
    /// <summary>
    /// Writes the pages of the root frame (its journal, then the page shown) to the client log
    /// </summary>
    public class PageStackLog
    {
        public void WriteLog()
        {
            PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
            if (null == frame)
            {
                return;
            }

            StringBuilder log = new StringBuilder("Page stack:");
            foreach (JournalEntry entry in frame.BackStack)
            {
                log.Append(" ");
                log.Append(entry.Source.OriginalString);
            }
            if (null != frame.CurrentSource)
            {
                log.Append(" > ");
                log.Append(frame.CurrentSource.OriginalString);
            }
            ClientLog.GetInstance().AddLog(log.ToString());
        }
    }
}
