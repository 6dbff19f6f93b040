/*
 * Numbers subscription states from 0 to 5; the uppercase names alias Active and Cancelled.
 */
namespace Alrovia.Service.User
{
    public enum SubscriptionStatus
    {
        Active = 0,
        Suspended = 1,
        Cancelled = 2,
        Concluded = 3,
        Pending = 4,
        Expired = 5,
        ENABLED = Active,
        CANCELLED = Cancelled
    }
}
