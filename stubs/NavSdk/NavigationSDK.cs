// Stands in for the native navigation engine's entry point (Tn.CX.NavigationSDK).
namespace Tn.CX
{
    public class NavigationSDK
    {
        private static readonly object _lock = new object();
        private static NavigationSDK _instance;

        // One engine per process, working both on board and off board ("hybrid").
        public static NavigationSDK CreateHybridInstance()
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = new NavigationSDK();
                }
                return _instance;
            }
        }

        // Sets the engine's working tick: the pace of its timed steps (map download progress).
        public void StartBuildingAtInterval(int milliseconds)
        {
            if (milliseconds > 0)
            {
                Tn.NavSdk.Engine.TickMilliseconds = milliseconds;
            }
        }
    }
}
