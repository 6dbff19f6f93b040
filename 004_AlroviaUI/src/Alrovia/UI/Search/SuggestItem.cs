/*
 * Plain data holder for one suggestion row, with five settable string properties and no logic.
 */
using Alrovia.Service.Search;
using Alrovia.Foundation.Primitives;

namespace Alrovia.UI.Search
{
    public class SuggestItem
    {
        public string Suggestion { get; set; }
        public string IconSource { get; set; }
        public string Filter { get; set; }
        public string Leftword { get; set; }
        public string FormattedAddress { get; set; }
    }
}
