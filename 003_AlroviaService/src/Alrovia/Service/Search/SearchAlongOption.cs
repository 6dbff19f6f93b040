/*
 * Numbers two search areas; the uppercase names alias 0 and 1.
 */
namespace Alrovia.Service.Search
{
    public enum SearchAlongOption
    {
        Ahead = 0,
        AroundDestination = 1, 
        NEARBY = Ahead,
        NEARDESTINATION = AroundDestination,
    }
}
