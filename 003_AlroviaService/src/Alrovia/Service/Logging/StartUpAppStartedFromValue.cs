namespace Alrovia.Service.Logging
{
    /// <summary>
    /// Values of StartUpInfo.AppStartedFrom
    /// </summary>
    public class StartUpAppStartedFromValue
    {
        public const string _0_IsColdStart = "0";
    }
}
