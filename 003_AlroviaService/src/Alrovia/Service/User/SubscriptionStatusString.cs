/*
 * Subscription states as internal string constants, each value spelling its own name in upper
 * case.
 */
namespace Alrovia.Service.User
{
    class SubscriptionStatusString
    {
        internal const string ACTIVE = "ACTIVE";
        internal const string SUSPENDED = "SUSPENDED";
        internal const string CANCELLED = "CANCELLED";
        internal const string CONCLUDED = "CONCLUDED";
        internal const string PENDING = "PENDING";
        internal const string EXPIRED = "EXPIRED";
    }
}
