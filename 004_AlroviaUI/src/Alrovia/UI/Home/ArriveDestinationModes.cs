namespace Alrovia.UI.Home
{
    /// <summary>
    /// Whether the user is told on arriving (the push notification preference's values: 0 allows)
    /// </summary>
    public enum ArriveDestinationModes
    {
        On = 0,
        Off = 1
    }
}
