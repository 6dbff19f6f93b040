namespace Alrovia.Service.Logging
{
    /// <summary>
    /// The CX search modes a search request log carries (SearchRequestLogInfo.SearchMode):
    /// MODE_ALONG_ROUTE, MODE_BY_AREA, MODE_BY_CATEGORY, ... in that order
    /// </summary>
    public static class SearchMode
    {
        public const int Local = 1;     // MODE_BY_AREA
        public const int Category = 2;  // MODE_BY_CATEGORY
    }
}
