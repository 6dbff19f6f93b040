// Stands in for the back-end services the navigation engine calls, at the service-locator URLs the app hands
// it, in the wire format stubs/NavSdk's ServerClient documents (GET with a query, JSON answer):
//   PoiSearch         ?q&category&type&lat&lon&offset&count&sort -> {"total": N, "pois": [POI...]}
//                     ?...&mode&route  (mode ahead | full; route LAT,LON;LAT,LON;...)   a search along the route:
//                                                                -> the same, of the places within 1 km of the route (ROUTE_CORRIDOR_M)
//   Geocoding         ?address&street&city&state&zip&country     -> {"addresses": [POI...]}  best match first
//   ReverseGeocoding  ?lat&lon                                   -> {"addresses": [POI...]}  nearest first
//   MapRegions                                                   -> {"regions": [{id, name, description, sizeInBytes}]}
//   TrafficIncidents                                             -> {"incidents": [{lat, lon, severity, type, delay, message}]}  the data set's
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace AlroviaServer
{
    internal static class EngineEndpoints
    {
        private const double SEARCH_RADIUS_KM = 50;
        private const double ROUTE_CORRIDOR_M = 1000;
        private const double AIRPORT_RADIUS_KM = 200;
        private const double ADDRESS_RADIUS_M = 2000;
        private const double CITY_RADIUS_KM = 50;
        private const double MIN_SCORE = 0.75;

                private static readonly Dictionary<string, string> Abbreviations = new Dictionary<string, string>
        {
            { "street", "st" }, { "avenue", "ave" }, { "road", "rd" }, { "boulevard", "blvd" }, { "drive", "dr" },
            { "lane", "ln" }, { "court", "ct" }, { "expressway", "expy" }, { "west", "w" }, { "east", "e" },
            { "north", "n" }, { "south", "s" }, { "usa", "us" }
        };

        public static string Answer(BackEnd server, string service, NameValueCollection query)
        {
            object answer;
            switch (service)
            {
                case "PoiSearch":
                    answer = PoiSearch(server.Data, query);
                    break;
                case "Geocoding":
                    answer = Geocoding(server.Data, query);
                    break;
                case "ReverseGeocoding":
                    answer = ReverseGeocoding(server.Data, Number(query["lat"]), Number(query["lon"]));
                    break;
                case "MapRegions":
                    answer = new Dictionary<string, object> { { "regions", server.Data.Resources.Regions.Select(r => new Dictionary<string, object>
                        { { "id", r.Id }, { "name", r.Name }, { "description", r.Description }, { "sizeInBytes", r.SizeInBytes } }).ToList() } };
                    break;
                case "TrafficIncidents":
                    answer = new Dictionary<string, object> { { "incidents", server.Data.Resources.Incidents.Select(i => new Dictionary<string, object>
                        { { "lat", i.Lat }, { "lon", i.Lon }, { "severity", i.Severity }, { "type", i.Type }, { "delay", i.Delay }, { "message", i.Message } }).ToList() } };
                    break;
                default:
                    throw new ArgumentException("no such engine service: " + service);
            }
            return JsonSerializer.Serialize(answer);
        }

        /// <summary>
        /// The places (airports for type airport; a category's airports too) in the category and matching every
        /// word, within reach of the point (along a route: within its corridor), sorted as asked (distance by default;
        /// rating, popularity = number of reviews, relevance = how the words matched, price = regular gas price), the
        /// page from offset.
        /// </summary>
        private static object PoiSearch(DataSet data, NameValueCollection query)
        {
            string type = query["type"] ?? "general";
            long category;
            long.TryParse(query["category"], out category);
            double lat = Number(query["lat"]), lon = Number(query["lon"]);
            bool located = !double.IsNaN(lat) && !double.IsNaN(lon);
            int offset = (int)Math.Max(0, Number(query["offset"], 0));
            int count = (int)Math.Max(0, Math.Min(100, Number(query["count"], 10)));
            // a category search names its category in its words; the category decides
            List<string> words = type == "category" && category != 0 ? new List<string>() : Words(query["q"]);
            double radius = (type == "airport" ? AIRPORT_RADIUS_KM : SEARCH_RADIUS_KM) * 1000;
            List<double[]> route = (query["route"] ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(point => point.Split(',').Select(n => Number(n)).ToArray()).ToList();

            List<Found> found = new List<Found>();
            foreach (Place place in type == "airport" ? data.Airports : category != 0 ? data.Pois.Concat(data.Airports) : data.Pois)
            {
                if (category != 0 && !data.InCategory(place, category))
                {
                    continue;
                }
                double score = Score(words, place, data.CategoryNames(place));
                double distance = located ? place.MetersTo(lat, lon) : double.NaN;
                if (score >= 0 && (route.Count > 1 ? MetersToRoute(place, route) <= ROUTE_CORRIDOR_M : !located || distance <= radius))
                {
                    found.Add(new Found { Place = place, Score = score, Distance = distance });
                }
            }

            IOrderedEnumerable<Found> sorted;
            switch (query["sort"])
            {
                case "rating":
                    sorted = found.OrderByDescending(f => f.Place.Rating);
                    break;
                case "popularity":
                    sorted = found.OrderByDescending(f => f.Place.Reviews.Count);
                    break;
                case "relevance":
                    sorted = found.OrderByDescending(f => f.Score);
                    break;
                case "price":
                    sorted = found.OrderBy(f => RegularPrice(f.Place));
                    break;
                default:
                    sorted = located ? found.OrderBy(f => f.Distance) : found.OrderByDescending(f => f.Score);
                    break;
            }
            sorted = located ? sorted.ThenBy(f => f.Distance) : sorted.ThenBy(f => f.Place.Name);

            return new Dictionary<string, object>
            {
                { "total", found.Count },
                { "pois", sorted.Skip(offset).Take(count).Select(f => Json(f.Place, true, located ? (double?)f.Distance : null, null)).ToList() }
            };
        }

        /// <summary>
        /// Metres from the place to the nearest stretch of the route.
        /// </summary>
        private static double MetersToRoute(Place place, List<double[]> route)
        {
            return Enumerable.Range(0, route.Count - 1).Min(i => Geo.MetersToLine(place.Lat, place.Lon, route[i][0], route[i][1], route[i + 1][0], route[i + 1][1]));
        }

        /// <summary>
        /// How well the words match the place: 2 a word in its name, 1 in its categories, 0.5 in its address;
        /// -1 when a word matches nothing; 0 for no words.
        /// </summary>
        private static double Score(List<string> words, Place place, List<string> categoryNames)
        {
            List<string> name = Words(place.Name);
            List<string> categories = Words(string.Join(" ", categoryNames));
            List<string> address = Words(place.Street + " " + place.City);
            double score = 0;
            foreach (string word in words)
            {
                double best = Matches(word, name) ? 2 : Matches(word, categories) ? 1 : Matches(word, address) ? 0.5 : -1;
                if (best < 0)
                {
                    return -1;
                }
                score += best;
            }
            return score;
        }

        private static bool Matches(string word, List<string> tokens)
        {
            return tokens.Any(t => t.StartsWith(word, StringComparison.Ordinal) || (word.Length > 3 && t.TrimEnd('s') == word.TrimEnd('s')));
        }

        private static double RegularPrice(Place place)
        {
            GasPrice regular = place.GasPrices.FirstOrDefault(p => p.Name == "Regular");
            double price;
            return regular != null && double.TryParse(regular.Price, NumberStyles.Float, CultureInfo.InvariantCulture, out price) ? price : double.MaxValue;
        }

        /// <summary>
        /// The addresses (street addresses, then cities) that the typed words fit: a house number must be the
        /// address's own, a street address must match one word of its street name, and the score (the share of the
        /// typed words found in the address) must reach 0.75; best first.
        /// </summary>
        private static object Geocoding(DataSet data, NameValueCollection query)
        {
            string typed = string.Join(" ", new[] { query["address"], query["street"], query["city"], query["state"], query["zip"], query["country"] }.Where(t => !string.IsNullOrEmpty(t)));
            List<string> words = AddressWords(typed).Distinct().ToList();
            string number = words.FirstOrDefault(w => w.All(char.IsDigit) && w.Length < 5);
            List<Found> found = new List<Found>();
            foreach (Place place in data.StreetAddresses().Concat(number == null ? data.Cities : new List<Place>()))
            {
                if (words.Count == 0 || (number != null && HouseNumber(place.Street) != number))
                {
                    continue;
                }
                List<string> street = AddressWords(StreetName(place.Street)).Where(w => !Abbreviations.ContainsValue(w)).ToList();
                List<string> own = AddressWords(place.Street + " " + place.City + " " + place.State + " " + place.Zip + " " + place.Country);
                own.Add(place.State == "CA" ? "california" : place.State);
                double score = words.Count(w => Fits(w, own)) / (double)words.Count;
                if (score >= MIN_SCORE && (place.Street == null || words.Any(w => Fits(w, street))))
                {
                    found.Add(new Found { Place = place, Score = score });
                }
            }
            List<object> addresses = found.OrderByDescending(f => f.Score).ThenBy(f => f.Place.Street == null ? 0 : 1)
                .GroupBy(f => f.Place.FormattedAddress).Select(g => g.First()).Take(10)
                .Select(f => (object)Json(f.Place, false, null, Math.Round(f.Score, 2))).ToList();
            return new Dictionary<string, object> { { "addresses", addresses } };
        }

        private static bool Fits(string word, List<string> words)
        {
            return words.Contains(word) || (word.Length >= 3 && !word.All(char.IsDigit) && words.Any(o => o.StartsWith(word, StringComparison.Ordinal)));
        }

        /// <summary>
        /// The nearest street addresses within 2 km, nearest first; else the nearest city within 50 km; else none.
        /// </summary>
        private static object ReverseGeocoding(DataSet data, double lat, double lon)
        {
            if (double.IsNaN(lat) || double.IsNaN(lon))
            {
                throw new ArgumentException("lat and lon are needed");
            }
            List<Place> nearest = data.StreetAddresses().Where(p => p.MetersTo(lat, lon) <= ADDRESS_RADIUS_M).OrderBy(p => p.MetersTo(lat, lon))
                .GroupBy(p => p.FormattedAddress).Select(g => g.First()).Take(3).ToList();
            if (nearest.Count == 0)
            {
                nearest = data.Cities.Where(c => c.MetersTo(lat, lon) <= CITY_RADIUS_KM * 1000).OrderBy(c => c.MetersTo(lat, lon)).Take(1).ToList();
            }
            return new Dictionary<string, object> { { "addresses", nearest.Select(p => Json(p, false, p.MetersTo(lat, lon), null)).ToList() } };
        }

        private static Dictionary<string, object> Json(Place place, bool withPoi, double? distance, double? score)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            if (withPoi)
            {
                json["id"] = place.Id;
                json["name"] = place.Name;
                json["phone"] = place.Phone;
                json["description"] = place.Description;
                json["rating"] = place.Reviews.Count > 0 ? (object)place.Rating : null;
                json["categories"] = place.Categories;
            }
            json["street"] = place.Street;
            json["city"] = place.City;
            json["state"] = place.State;
            json["county"] = place.County;
            json["country"] = place.Country;
            json["zip"] = place.Zip;
            json["lat"] = place.Lat;
            json["lon"] = place.Lon;
            json["distance"] = distance.HasValue ? (object)Math.Round(distance.Value, 1) : null;
            json["score"] = score;
            return json.Where(pair => pair.Value != null).ToDictionary(pair => pair.Key, pair => pair.Value);
        }

        private static List<string> Words(string text)
        {
            return Regex.Matches((text ?? string.Empty).ToLowerInvariant(), @"[\p{L}\p{N}]+").Select(m => m.Value).ToList();
        }

        private static List<string> AddressWords(string text)
        {
            return Words(text).Select(w => Abbreviations.ContainsKey(w) ? Abbreviations[w] : w).ToList();
        }

        private static string HouseNumber(string street)
        {
            string first = (street ?? string.Empty).Split(' ')[0];
            return first.Length > 0 && first.All(char.IsDigit) ? first : null;
        }

        /// <summary>
        /// The street without its house number: "500 Castro St" -> "Castro St".
        /// </summary>
        public static string StreetName(string street)
        {
            string number = HouseNumber(street);
            return number == null ? street : street.Substring(number.Length).Trim();
        }

        private static double Number(string text, double fallback = double.NaN)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        private class Found
        {
            public Place Place;
            public double Score;
            public double Distance;
        }
    }
}
