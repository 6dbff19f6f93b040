/*
 * Numbers review providers from 0 to 2, with the first two matching ReviewType's numbers.
 */
namespace Alrovia.Service.Search
{
    public enum POIReviewProvider
    {
        Yelp = 0,
        TripAdvisor = 1,
        Alrovia = 2,
    };
}
