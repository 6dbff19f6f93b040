/*
 * Numbers review sources from 0; the uppercase names are aliases with equal values.
 */
namespace Alrovia.Service.Logging
{
    public enum ReviewType
    {
        Yelp = 0,
        TripAdvisor = 1,

        YELP = Yelp,
        TRIPADVISOR = TripAdvisor,
    };
}
