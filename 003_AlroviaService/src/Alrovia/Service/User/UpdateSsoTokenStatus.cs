namespace Alrovia.Service.User
{
    /// <summary>
    /// OK, None, NoError and SUCCESS all equal 0, which is also the default value.
    /// </summary>
    public enum UpdateSsoTokenStatus
    {
        UpdateSsoTokenStatus_OK = 0,
        UpdateSsoTokenStatus_Error = 1,
        // Names the pages use for the same statuses
        OK = UpdateSsoTokenStatus_OK,
        None = UpdateSsoTokenStatus_OK,
        NoError = UpdateSsoTokenStatus_OK,
        SUCCESS = UpdateSsoTokenStatus_OK
    };

}
