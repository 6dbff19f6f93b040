/*
 * Search result holding a list of movie items, which starts empty, alongside the inherited success
 * and error state.
 */
using System.Collections.Generic;
using System.Device.Location;

using ProtoBuf;

using com.alrovia.framework.protocol;
using Alrovia.Foundation.Network;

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
