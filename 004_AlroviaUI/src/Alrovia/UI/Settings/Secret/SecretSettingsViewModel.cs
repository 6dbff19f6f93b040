#region

using Alrovia.UI.Application;

#endregion

namespace Alrovia.UI.Settings.Secret
{
    /// <summary>
    /// The secret (engineering) settings pages' view model, one for the application
    /// </summary>
    public class SecretSettingsViewModel : ViewModel
    {
        #region private

        private static SecretSettingsViewModel _current;

        #endregion

        public static SecretSettingsViewModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new SecretSettingsViewModel();
                }
                return _current;
            }
        }
    }
}
