/*
 * Shares one static AppResources instance across every LocalizedStrings object through the
 * instance property.
 */
using Scout.Resources;

namespace Scout
{
    public class LocalizedStrings
    {
        private static AppResources _localizedResources = new AppResources();

        public AppResources LocalizedResources { get { return _localizedResources; } }
    }
}
