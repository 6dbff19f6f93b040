/*
 * Names the two commute directions; HomeToWork is 0, the default value.
 */
namespace Alrovia.Service.Commute
{
    public enum CommuteType
    {
        HomeToWork,
        WorkToHome
    }
}
