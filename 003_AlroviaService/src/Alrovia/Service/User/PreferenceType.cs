namespace Alrovia.Service.User
{
    /// <summary>
    /// Ids of the preference items the navigation reads (see PreferenceItemId)
    /// </summary>
    public class PreferenceType
    {
        public const int RouteStyle = PreferenceItemId.prefRouteSettingId;
    }
}
