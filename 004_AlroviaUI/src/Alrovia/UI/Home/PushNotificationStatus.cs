namespace Alrovia.UI.Home
{
    /// <summary>
    /// The values of the push notification preference (as for the location preference, 0 allows)
    /// </summary>
    public enum PushNotificationStatus
    {
        ON = 0,
        OFF = 1
    }
}
