/*
 * Runs an airport search with an empty key near a given point and turns its asynchronous
 * completion into a blocking call. The search request is sent, and an event that the
 * SearchCompleted handler sets is waited on. The method then returns what the handler copied into
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Threading;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Addressing;

namespace Alrovia.Service.Search
{
    /// <summary>
    /// Finds the airports around a place: an airport search with no words, near that place.
    /// </summary>
    internal class AirportsHelper
    {
        private const int AIRPORTS_REQUEST_ID = 3011;

        public AirportsResult GetAirportsList(GeoCoordinate current)
        {
            var result = new AirportsResult();
            result.Airports = new List<POI>();

            var search = new SearchService();
            search.Key = string.Empty;
            // A null or unknown coordinate leaves Location unset, so the search goes out with no
            // position.
            if (current != null && !current.IsUnknown)
            {
                search.Location = new GeoPosition<GeoCoordinate>(DateTimeOffset.Now, current);
            }

            var resultParser = new PointOfInterestParser();
            var parameter = PointOfInterestParser.MakeAirportsParameter(search, AIRPORTS_REQUEST_ID, search.Key);
            using (ManualResetEventSlim done = new ManualResetEventSlim(false))
            {
                resultParser.SearchCompleted += (sender, e) =>
                {
                    var resultObject = sender as PointOfInterestParser;
                    result.IsSuccessful = resultObject.SearchAsyncResult.IsSuccessful;
                    result.Error = resultObject.SearchAsyncResult.Error;
                    // When the search fails or gives no list, Airports keeps its empty list, so
                    // callers never get null.
                    if (result.IsSuccessful && resultObject.SearchResult != null)
                    {
                        result.Airports = resultObject.SearchResult;
                    }
                    done.Set();
                };

                resultParser.SendSearchRequest(parameter);
                // Blocks the calling thread until SearchCompleted runs, and does not return if the
                // event is never raised.
                done.Wait();
            }

            return result;
        }
    }
}
