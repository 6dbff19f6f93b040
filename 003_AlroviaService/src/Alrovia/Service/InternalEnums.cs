/*
 * Groups small service enums for purchase outcomes, recording state and app lifecycle transitions.
 */
namespace Alrovia.Service
{
    public enum PurcahseStatusType
    {
        Success,
        NoProductInfoError,
        NoReceiptError,
        PurchaseError,
        Unknown,

        /// <summary>
        /// These aliases reuse earlier values, so SaleOK equals Success and comparisons cannot tell
        /// them apart.
        /// </summary>
        SaleOK = Success,
        GetProductListFailed = NoProductInfoError,
        PaymentFailed = PurchaseError
    }

    enum RecordingState
    {
        Idle,
        Recording,
        Error
    }
    
    public enum ApplicationLifecycleTransitionType
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 matches no member.
        /// </summary>
        Startup = 1,
        Shutdown = 2,
        ToBackground = 3,
        ToForeground = 4,
        Suspend = 5,
        Resume = 6,
        ReduceMemoryUsage = 7
    }
}
