/*
 * Numbers internal account states; Unknown is -1 and the rest run 10 to 26, differing from
 * LoginStatus's numbers for similar names.
 */
namespace Alrovia.Service.User
{
    internal enum AccountStatus
	{
		Unknown=-1,
		Normal = 10,
		Expired = 11,
		NotFound = 12,
		TrialExpired = 13,
		New = 14,
		PinMismatch = 15,
		TrialEnd=16,
		NotPermitted=17,
		InvalidPtn=18,
		DeviceMisMatch=19,
		EmailAccountExist=20,
		EmailAccountCreateFail=21,
		EmailPasswordError=22,
		EmailNotFound=23,
		GlobalBindFail=24,
		DeviceAlreadyBindEmail=25,
		PremiumExpired=26,
	}
}
