/*
 * None is 0, and the three login ways follow implicitly as 1, 2 and 3.
 */
namespace Alrovia.Service.User
{
    public enum LoginType
    {
        None = 0,
        LoginWithEmail,
        LoginWithPtn,
        LoginWithDeviceId,
        LoginWithPTN = LoginWithPtn,
        LoginWithDeviceID = LoginWithDeviceId,
    }
}
