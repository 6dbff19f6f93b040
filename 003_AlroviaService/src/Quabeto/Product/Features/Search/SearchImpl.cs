using System.Collections.Generic;
using System.Device.Location;

using ProtoBuf;

using Alrovia.Services.Location.Provider;
using com.alrovia.framework.protocol;
using com.alrovia.search;
using Alrovia.Core.Entity.Search;
using Alrovia.Core.Entity.Search.Poi;
using Alrovia.Foundation.Network;
using Alrovia.Guide;
using Alrovia.Location;
using Alrovia.Services.Search.Protocol;

namespace Alrovia.Service.Search
{
    public class MovieResult : AsyncOperationResult
    {
        public List<MovieItem> Result { get; set; }

        public MovieResult()
        {
            Result = new List<MovieItem>();
        }
    }
}
