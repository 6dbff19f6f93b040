/*
 * Numbers credential sources from 0 to 6, one higher than in PtnSource.
 */
namespace Alrovia.Service.User
{
    public enum CredentialType
    {
        None = 0,
        FromServer = 1, 
        ReadSim = 2, 
        UserTyped = 3,
		UDID = 4,
		MacId = 5,
		Email = 6
    }
}
