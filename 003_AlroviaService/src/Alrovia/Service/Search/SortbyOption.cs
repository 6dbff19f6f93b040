namespace Alrovia.Service.Search
{
    /// <summary>
    /// Numbers sort orders from 0 to 5; BestMatch equals Relevance, and the uppercase names alias
    /// existing values.
    /// </summary>
    public enum SortbyOption
    {
        Default = 0,
        Distance = 1,
        Rating = 2,
        Popularity = 3,
        Relevance = 4,
        Price = 5,
        BestMatch = Relevance,
        RATING_DESCENDING = Rating,
        SORTBY_DISTANCE = Distance,
        NONE = Default,
    }
}
