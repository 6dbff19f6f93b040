namespace Alrovia.Service.User
{
    public enum UpdateSsoTokenStatus
    {
        UpdateSsoTokenStatus_OK = 0,
        UpdateSsoTokenStatus_Error = 1
    };

}
