/*
 * Result of a POI search: the matching POIs, any suggestion items, and paging information for
 * requesting more results, on top of the success and error state from AsyncOperationResult.
 */
using System.Collections.Generic;
using Alrovia.Foundation.Primitives;
using com.alrovia.framework.protocol;
using Alrovia.Service.Addressing;
using System.Device.Location;
using System.Xml.Serialization;
using ProtoBuf;

namespace Alrovia.Service.Search
{
    public class SearchResult : AsyncOperationResult
    {
        public bool isDYM { get; set; }
        public IList<POI> Content { get; set; }
        public IList<SuggestionItem> suggestions { get; set; }
        public bool HasMoreResult { get; set; }
        public int MaxAvailableCount { get; set; }

        /// <summary>
        /// Lists start empty and the flags false with a count of 0, so a failed or empty search can
        /// still be enumerated without null checks.
        /// </summary>
        public SearchResult()
        {
            isDYM = false;
            Content = new List<POI>();
            suggestions = new List<SuggestionItem>();
            HasMoreResult = false;
            MaxAvailableCount = 0;
        }
    }

    
}
