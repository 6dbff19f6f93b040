/*
 * Numbers guidance levels from 0 to 5, and makes three page names equal DirectionsAndTraffic (3)
 * and three others equal DirectionsOnly (2).
 */
namespace Alrovia.Service.User
{
    public enum NavigationGuidance
    {
        None = 0,
        TrafficOnly = 1,
        DirectionsOnly = 2,
        DirectionsAndTraffic = 3,
        OneRoute = 4,
        Offline = 5,
        // Names the pages use for the same guidance
        Full = DirectionsAndTraffic,
        VoiceAndSounds = DirectionsAndTraffic,
        VoicePromptAndDisplay = DirectionsAndTraffic,
        Voice = DirectionsOnly,
        VoicePrompt = DirectionsOnly,
        UIOnly = DirectionsOnly,
    }
}
