namespace Alrovia.Service.Logging
{
    /// <summary>
    /// Values of StartUpInfo.AppStartBy
    /// </summary>
    public class StartUpAppStartByValue
    {
        public const string _4_AppedNotification = "4";
    }
}
