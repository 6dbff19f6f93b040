/*
 * Numbers sync changes as 1 to 3; zero is unnamed.
 */
namespace Alrovia.Service.User
{
    internal enum SyncStatus
    {
        Added = 1, 
        Updated = 2, 
        Deleted = 3,
    }
}
