/*
 * Declares two int-backed enums for sharing: the kind of share, and numbered Kontagent steps for
 * the address and ETA flows.
 */
namespace Alrovia.UI.Share
{
    public enum ShareType : int
    {
        ShareAddress = 0,

        ShareETA = 1,
    }

    public enum ShareKontagentType : int
    {
        /// <summary>
        /// Zero is what an unassigned ShareKontagentType field holds, so it reads as Default.
        /// </summary>
        Default = 0,

        // Share Address Kontagent
        SelectFromContacts = 1,

        PickAContact = 2,

        EnterPhoneNumber = 3,

        PhoneNumberEntered = 4,

        SendShare = 5,

        // Share ETA Kontagent
        CancelShareByPhone = 6,

        ShareETACancelled = 7
    }
}
