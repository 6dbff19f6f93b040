/*
 * Numbers the three navigation modes from 1 to 3; zero is unnamed.
 */
namespace Alrovia.Service.Navigation
{
    public enum NavigationMode
    {
        TurnByTurn = 1, 
        Directions = 2, 
        Standby = 3, 
    };
}
