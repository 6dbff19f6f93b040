/*
 * Command that starts a fresh settings session flagged for lock-screen pinning, opens the
 * lockscreen page, and always reports success.
 */
using System.Windows;
using Alrovia.UI.Settings;
using KontagentLib;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Logging;

namespace Alrovia.UI.Application
{
    public class LockscreenCommand : AppCommand
    {
        public override bool Execute()
        {
            // A new session replaces any current one, so earlier settings state is not carried
            // into the lockscreen page.
            SettingsSession.Current = new SettingsSession();
            SettingsSession.Current.IsLockScreenPinToStart = true;
            SettingsSession.Current.GoToLockscreenPage();
            return true;
        }
    }
}
