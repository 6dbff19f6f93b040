/*
 * Numbers login outcomes from 1 to 28 without gaps, with OK at 1 and zero unnamed. Names shared
 * with AccountStatus carry different numbers, such as PinMismatch 8 here against 15 there, so
 * casting between the two enums does not carry meaning over.
 */
namespace Alrovia.Service.User
{
    public enum LoginStatus
    {
        OK = 1, 
        BadCredential = 2, 
        AccountExpired = 3, 
        TrialExpired = 4, 
        TrialEnd = 5, 
        AccountNotFound = 6,
		New = 7, 
		PinMismatch = 8,
		NotPermitted=9,
		InvalidPtn=10,
		DeviceMisMatch=11,
		LoginFail=12,
		EmailExist = 13,
		EmailCreateFailure = 14,
		EmailPasswordError = 15,
		EmailNotFound = 16,
		GlobalBindFail = 17,
		PremiumExpired=18,
		DeviceAlreadyBindEmail=19,
		EmailNotAvailable=20,
		NoDevice=21,
		DeviceRebind=22,
		DeviceDeactivated=23,
		EmailOrPtnActivated=24,
		StatusNotSupport=25,
		EmailNotAvailableRetry=26,
		EmailNotAvailableClearStorage=27,
		EmailNotAvailableBlackList=28,
    }
}
