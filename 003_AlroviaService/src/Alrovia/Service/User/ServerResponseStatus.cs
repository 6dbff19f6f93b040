/*
 * Server response codes in two forms: numeric status values, and string error identifiers that are
 * grouped as constants.
 */
namespace Alrovia.Service.User
{
    /// <summary>
    /// With no access modifier this class is internal, unlike the public error-id class beside it.
    /// </summary>
    class ServerResponseStatus
    {
        public const uint successStatus = 0x00000000;
        /// <summary>
        /// 0x00000BB8 is 3000 in decimal, the same number that VERIFICATIONCODEERROR below carries
        /// as the string "3000".
        /// </summary>
        public const uint verifiCodeErrorStatus = 0x00000BB8;
    }

    /// <summary>
    /// Each id is a distinct decimal string, so ids compare as text, and "3" and "3000" are
    /// different ids.
    /// </summary>
    public class ServerResponseErrorId
    {
        public const string NOERROR = "0";
        public const string REQUESTIDERROR = "1";
        public const string GETPTNERROR = "2";
        public const string GETVERIFICATIONCODEERROR = "3";
        public const string SEARCHCARRIERERROR = "4";
        public const string SYNCRESOURCEERROR = "5";
        public const string SYNCPREFERENCEDATAERROR = "6";
        public const string SYNCUSERINFORMATIONERROR = "7";
        public const string STARTUPERROR = "8";
        public const string SYNCSERVICELOCATORERROR = "9";
        public const string LOGINRESPONSEDATAERROR = "10";
        /// <summary>
        /// It sits among the small sequential ids but lies far outside their run, and its number
        /// matches verifiCodeErrorStatus.
        /// </summary>
        public const string VERIFICATIONCODEERROR = "3000";
        public const string ACCOUNTEXPIRED = "11";
        public const string ACCOUNTNOTFOUND = "12";
        public const string ACCOUNTTRAILEXPIRED = "13";
        public const string NEWACCOUNT = "14";
        public const string PINMISMATCH = "15";
        public const string ACCOUNTTRAILEND = "16";
        public const string ACCOUNTNOTPERMITTED = "17";
        public const string INVALIDPTN = "18";
        public const string DEVICEMISMATCH = "19";
        public const string EMAILACCOUNTEXIST = "20";
        public const string EMAILACCOUNTCREATEFAIL = "21";
        public const string EMAILPASSWORDERROR = "22";
        public const string EMAILNOTFOUND = "23";
        public const string GLOBALBINDFAIL = "24";
        public const string DEVICEALREADYBINDEMAIL = "25";
        public const string PREMIUMEXPIRED = "26";
        public const string SYNCSUBSCRIPTIONERROR = "30";
    }
}
