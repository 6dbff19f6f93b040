// Stands in for the native navigation engine's calls to the back end (the AlroviaServer stand-in).
//
// Wire format. The app hands the engine its service locator (UserManagementServiceProxy.serviceLocatorUpdate): service
// name -> URL. The engine reads these names:
//   PoiSearch         GET <url>?q=TEXT&category=ID&type=TYPE&lat=LAT&lon=LON&offset=N&count=N&sort=SORT
//                         type: general | category | suggest | airport;  sort: default | distance | rating | popularity |
//                         relevance | price;  q, category (when not 0), lat and lon (when known) may be missing.
//                     GET <url>?...&mode=MODE&route=LAT,LON;LAT,LON;...    a search along the route guided, else shown (none planned: as above)
//                         mode: ahead (route: from the vehicle to the destination) | full (route: the whole route)
//                     ->  {"total": 12, "pois": [POI, ...]}        the page asked for, sorted as asked
//   Geocoding         GET <url>?address=ONE-LINE&street=S&city=C&state=S&zip=Z&country=C   (only the fields set)
//                     ->  {"addresses": [POI, ...]}                best match first
//   ReverseGeocoding  GET <url>?lat=LAT&lon=LON
//                     ->  {"addresses": [POI, ...]}                nearest first
//   MapRegions        GET <url>
//                     ->  {"regions": [{"id": "Western US", "name": "Western US", "description": "...", "sizeInBytes": 123}]}
//   TrafficIncidents  GET <url>
//                     ->  {"incidents": [{"lat": 37.38, "lon": -122.06, "severity": 1, "type": 2, "delay": 180, "message": "..."}]}
//                         delay in seconds
// POI: {"id": 42, "name": "...", "street": "...", "crossStreet": "...", "city": "...", "state": "CA", "county": "...",
//       "country": "US", "zip": "94043", "formattedAddress": "...", "phone": "...", "url": "...", "description": "...",
//       "rating": 4.5, "lat": 37.39, "lon": -122.08, "categories": [181, 595], "distance": 1234.5, "score": 0.9}
//       every field may be missing; an address is a POI without id and name. Numbers use '.'; lat/lon in degrees,
//       distance in metres, score 0..1 (how well an address matches). A URL may already hold a query ('?'): the
//       engine then appends with '&'. Any answer other than 200 with such JSON is a failure.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text.Json;
using Tn.NavSdk.Events.CX;
using Tn.NavSdk.Services.CX;

namespace Tn.NavSdk
{
    internal static class ServerClient
    {
        public const string PoiSearchService = "PoiSearch";
        public const string GeocodingService = "Geocoding";
        public const string ReverseGeocodingService = "ReverseGeocoding";
        public const string MapRegionsService = "MapRegions";
        public const string TrafficIncidentsService = "TrafficIncidents";

        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static readonly string[] SearchTypes = { "general", "category", "suggest", "airport" };
        private static readonly string[] Sorts = { "default", "distance", "rating", "popularity", "relevance", "price" };
        private static readonly string[] Modes = { "normal", "ahead", "full" };

        public static List<PointOfInterest> SearchPois(PoiSearchRequest request, out int total)
        {
            List<KeyValuePair<string, string>> query = new List<KeyValuePair<string, string>>();
            Add(query, "q", request.QueryString);
            Add(query, "category", request.CategoryToSearch != 0 ? request.CategoryToSearch.ToString(CultureInfo.InvariantCulture) : null);
            Add(query, "type", SearchTypes[(int)request.SearchType]);
            if (request.NearPoi != null && request.NearPoi.Location != null)
            {
                Add(query, "lat", Number(request.NearPoi.Location.Latitude));
                Add(query, "lon", Number(request.NearPoi.Location.Longitude));
            }
            else if (Engine.CurrentPosition != null)
            {
                // no place to search near: the engine searches near the device, where the app last said it is
                Add(query, "lat", Number(Engine.CurrentPosition.Latitude));
                Add(query, "lon", Number(Engine.CurrentPosition.Longitude));
            }
            // along the route guided, else shown: its points, which the back end searches near
            List<Location> route = NavigationServiceProxy.SearchRoute(request.SearchMode);
            if (route != null)
            {
                Add(query, "mode", Modes[(int)request.SearchMode]);
                Add(query, "route", string.Join(";", route.ConvertAll(point => Number(point.Latitude) + "," + Number(point.Longitude))));
            }
            Add(query, "offset", request.FirstResultIndex.ToString(CultureInfo.InvariantCulture));
            // no count asked: the engine's own page size
            Add(query, "count", request.MaxNumberOfResults > 0 ? request.MaxNumberOfResults.ToString(CultureInfo.InvariantCulture) : null);
            Add(query, "sort", Sorts[(int)request.SortBy]);

            JsonElement answer = Get(PoiSearchService, query);
            List<PointOfInterest> pois = ReadPois(answer, "pois");
            JsonElement value;
            total = answer.TryGetProperty("total", out value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : pois.Count;
            return pois;
        }

        public static List<PointOfInterest> Geocode(Address address)
        {
            List<KeyValuePair<string, string>> query = new List<KeyValuePair<string, string>>();
            Add(query, "address", address.FormattedAddress ?? address.StreetName);
            Add(query, "street", address.StreetName);
            Add(query, "city", address.City);
            Add(query, "state", address.StateCode);
            Add(query, "zip", address.PostalCode);
            Add(query, "country", address.Country);
            return ReadPois(Get(GeocodingService, query), "addresses");
        }

        public static List<PointOfInterest> ReverseGeocode(double latitude, double longitude)
        {
            List<KeyValuePair<string, string>> query = new List<KeyValuePair<string, string>>();
            Add(query, "lat", Number(latitude));
            Add(query, "lon", Number(longitude));
            return ReadPois(Get(ReverseGeocodingService, query), "addresses");
        }

        public static List<MapRegionInfo> MapRegions()
        {
            List<MapRegionInfo> regions = new List<MapRegionInfo>();
            foreach (JsonElement item in Items(Get(MapRegionsService, new List<KeyValuePair<string, string>>()), "regions"))
            {
                regions.Add(new MapRegionInfo
                {
                    RegionId = Text(item, "id"),
                    RegionDisplayName = Text(item, "name") ?? Text(item, "id"),
                    Description = Text(item, "description") ?? string.Empty,
                    RegionSizeInBytes = (long)(Real(item, "sizeInBytes") ?? 0)
                });
            }
            return regions;
        }

        public static List<Incident> Incidents()
        {
            List<Incident> incidents = new List<Incident>();
            foreach (JsonElement item in Items(Get(TrafficIncidentsService, new List<KeyValuePair<string, string>>()), "incidents"))
            {
                incidents.Add(new Incident
                {
                    Id = (ulong)incidents.Count + 1,
                    Location = new Location { Latitude = Real(item, "lat") ?? 0, Longitude = Real(item, "lon") ?? 0 },
                    Severity = (int)(Real(item, "severity") ?? 0),
                    Type = (int)(Real(item, "type") ?? 0),
                    Delay = (int)(Real(item, "delay") ?? 0),
                    Details = Text(item, "message") ?? string.Empty
                });
            }
            return incidents;
        }

        // Throws when the service has no URL, the network is off, or the answer is not the JSON above.
        private static JsonElement Get(string service, List<KeyValuePair<string, string>> query)
        {
            string url;
            if (!Engine.ServiceUrls.TryGetValue(service, out url))
            {
                throw new InvalidOperationException("The service locator names no URL for " + service);
            }
            if (Engine.Network == NetworkStatus.Disable)
            {
                throw new InvalidOperationException("The network is not available");
            }
            string separator = url.Contains("?") ? (url.EndsWith("?") || url.EndsWith("&") ? string.Empty : "&") : "?";
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> pair in query)
            {
                pairs.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
            }
            if (pairs.Count > 0)
            {
                url = url + separator + string.Join("&", pairs);
            }
            string text = _http.GetStringAsync(url).GetAwaiter().GetResult();
            using (JsonDocument document = JsonDocument.Parse(text))
            {
                return document.RootElement.Clone();
            }
        }

        private static List<PointOfInterest> ReadPois(JsonElement answer, string name)
        {
            List<PointOfInterest> pois = new List<PointOfInterest>();
            foreach (JsonElement item in Items(answer, name))
            {
                PointOfInterest poi = new PointOfInterest
                {
                    Name = Text(item, "name"),
                    Phone = Text(item, "phone"),
                    PoiUrl = Text(item, "url"),
                    Description = Text(item, "description"),
                    Address = new Address
                    {
                        StreetName = Text(item, "street"),
                        CrossStreetName = Text(item, "crossStreet"),
                        FormattedAddress = Text(item, "formattedAddress"),
                        City = Text(item, "city"),
                        StateCode = Text(item, "state"),
                        County = Text(item, "county"),
                        Country = Text(item, "country"),
                        PostalCode = Text(item, "zip")
                    }
                };
                double? id = Real(item, "id"), rating = Real(item, "rating"), score = Real(item, "score");
                double? lat = Real(item, "lat"), lon = Real(item, "lon"), distance = Real(item, "distance");
                poi.PoiId = id.HasValue ? (long?)id.Value : null;
                poi.Rating = rating.HasValue ? (float?)rating.Value : null;
                poi.Address.MatchingScore = score.HasValue ? (float?)score.Value : null;
                if (lat.HasValue && lon.HasValue)
                {
                    poi.Location = new Location { Latitude = lat.Value, Longitude = lon.Value };
                }
                if (distance.HasValue)
                {
                    poi.ExtraAttributes.Add(new StringKeyValuePair { Key = "distance", Value = Number(distance.Value) });
                }
                foreach (JsonElement category in Items(item, "categories"))
                {
                    if (category.ValueKind == JsonValueKind.Number)
                    {
                        poi.CategoryIds.Add(category.GetInt32());
                    }
                }
                pois.Add(poi);
            }
            return pois;
        }

        private static IEnumerable<JsonElement> Items(JsonElement element, string name)
        {
            JsonElement value;
            if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.Array)
            {
                return value.EnumerateArray();
            }
            return new JsonElement[0];
        }

        private static string Text(JsonElement element, string name)
        {
            JsonElement value;
            return element.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        private static double? Real(JsonElement element, string name)
        {
            JsonElement value;
            return element.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.Number ? value.GetDouble() : (double?)null;
        }

        private static void Add(List<KeyValuePair<string, string>> query, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                query.Add(new KeyValuePair<string, string>(name, value));
            }
        }

        private static string Number(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }
    }

    // A traffic incident the back end reports: where it is and how many seconds it holds up the road near it.
    internal class Incident
    {
        public ulong Id;
        public Location Location;
        public int Severity, Type, Delay;
        public string Details;

        // As the engine reports it, with its distance from the position (none known: 0).
        public TrafficIncidentInfo Info(Position position)
        {
            return new TrafficIncidentInfo
            {
                IncidentId = Id,
                Incidentdetails = Details,
                IncidentSeverity = Severity,
                IncidentType = Type,
                MetersToIncident = position == null ? 0 : (int)Math.Round(Engine.Distance(position.Latitude, position.Longitude, Location.Latitude, Location.Longitude))
            };
        }
    }
}
