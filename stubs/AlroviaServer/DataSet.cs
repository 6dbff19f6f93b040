// Stands in for the back end's content: the small data set in data/ (places, addresses, cities and their
// weather, airports, the category tree, and the resources the servers hand out: the locator, parameters, pages, ads,
// the address and feedback templates), read once at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using com.alrovia.framework.protocol;

namespace AlroviaServer
{
    public class DataSet
    {
        public List<Place> Pois { get; set; }
        public List<Place> Addresses { get; set; }
        public List<Place> Cities { get; set; }
        public List<Place> Airports { get; set; }
        public CategoryData Categories { get; set; }
        public Resources Resources { get; set; }

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            // the Proto* messages' lists have no setters: they are filled
            PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate
        };

        public static DataSet Load(string folder)
        {
            DataSet data = new DataSet();
            data.Pois = Read<List<Place>>(folder, "pois.json");
            data.Addresses = Read<List<Place>>(folder, "addresses.json");
            data.Cities = Read<List<Place>>(folder, "cities.json");
            data.Airports = Read<List<Place>>(folder, "airports.json");
            data.Categories = Read<CategoryData>(folder, "categories.json");
            data.Resources = Read<Resources>(folder, "resources.json");
            return data;
        }

        private static T Read<T>(string folder, string file)
        {
            return JsonSerializer.Deserialize<T>(File.ReadAllText(System.IO.Path.Combine(folder, file)), Options);
        }

        /// <summary>
        /// A place with an id: a POI or an airport.
        /// </summary>
        public Place FindPoi(long id)
        {
            return Pois.Concat(Airports).FirstOrDefault(p => p.Id == id);
        }

        /// <summary>
        /// Every place that has a street address: the addresses and the POIs' and airports' addresses.
        /// </summary>
        public IEnumerable<Place> StreetAddresses()
        {
            return Addresses.Concat(Pois).Concat(Airports);
        }

        public Category FindCategory(long id)
        {
            return Find(Categories.Tree, id);
        }

        /// <summary>
        /// The names of the place's categories and of their parents.
        /// </summary>
        public List<string> CategoryNames(Place place)
        {
            List<string> names = new List<string>();
            foreach (int id in place.Categories ?? new List<int>())
            {
                for (List<Category> path = Path(Categories.Tree, id); path != null && path.Count > 1; path.RemoveAt(path.Count - 1))
                {
                    names.Add(path[path.Count - 1].Name);
                }
            }
            return names.Distinct().ToList();
        }

        /// <summary>
        /// Whether the place is in the category or in one below it.
        /// </summary>
        public bool InCategory(Place place, long categoryId)
        {
            foreach (int id in place.Categories ?? new List<int>())
            {
                List<Category> path = Path(Categories.Tree, id);
                if (path != null && path.Any(c => c.Id == categoryId))
                {
                    return true;
                }
            }
            return false;
        }

        private static Category Find(Category category, long id)
        {
            List<Category> path = Path(category, id);
            return path == null ? null : path[path.Count - 1];
        }

        private static List<Category> Path(Category category, long id)
        {
            if (category.Id == id)
            {
                return new List<Category> { category };
            }
            foreach (Category child in category.Children ?? new List<Category>())
            {
                List<Category> path = Path(child, id);
                if (path != null)
                {
                    path.Insert(0, category);
                    return path;
                }
            }
            return null;
        }
    }

    public class Place
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public List<int> Categories { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; } = "CA";
        public string County { get; set; } = "Santa Clara";
        public string Country { get; set; } = "US";
        public string Zip { get; set; }
        public string Phone { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public string Open { get; set; }
        public string Close { get; set; }
        public string Description { get; set; }
        public string Menu { get; set; }
        public List<Review> Reviews { get; set; } = new List<Review>();
        public List<GasPrice> GasPrices { get; set; } = new List<GasPrice>();
        public Deal Deal { get; set; }
        public List<Show> Shows { get; set; } = new List<Show>();
        public Weather Weather { get; set; }

        /// <summary>
        /// The mean of the reviews' stars; 0 without reviews.
        /// </summary>
        public double Rating
        {
            get { return Reviews.Count == 0 ? 0 : Math.Round(Reviews.Average(r => r.Stars), 1); }
        }

        public string FormattedAddress
        {
            get { return (Street == null ? string.Empty : Street + ", ") + City + ", " + State + " " + Zip; }
        }

        public double MetersTo(double lat, double lon)
        {
            return Geo.Meters(Lat, Lon, lat, lon);
        }

        /// <summary>
        /// The place as the servers' stop: its address, and its name as the label.
        /// </summary>
        public ProtoStop ToStop()
        {
            ProtoStop stop = new ProtoStop();
            stop.lat = Geo.Coordinate(Lat);
            stop.lon = Geo.Coordinate(Lon);
            stop.label = Name ?? string.Empty;
            stop.firstLine = Street ?? string.Empty;
            stop.streetName = Street ?? string.Empty;
            stop.city = City ?? string.Empty;
            stop.state = State ?? string.Empty;
            stop.zip = Zip ?? string.Empty;
            stop.county = County ?? string.Empty;
            stop.country = Country ?? string.Empty;
            stop.lastLine = City + ", " + State + " " + Zip;
            stop.isGeocoded = true;
            return stop;
        }
    }

    public class Review
    {
        public string User { get; set; }
        public double Stars { get; set; }
        public string Text { get; set; }
    }

    public class GasPrice
    {
        public string Name { get; set; }
        public string Price { get; set; }
    }

    public class Deal
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class Show
    {
        public string Name { get; set; }
        public List<string> Times { get; set; }
        /// <summary>The days it plays, as DayOfWeek digits (0 Sunday); all days when missing.</summary>
        public string Days { get; set; }
    }

    public class Weather
    {
        public int Code { get; set; }
        public string Temp { get; set; }
    }

    public class Category
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool Popular { get; set; }
        public List<Category> Children { get; set; }
    }

    public class HotCategory
    {
        public long Id { get; set; }
        public string Image { get; set; }
        public List<long> Sub { get; set; }
    }

    public class CategoryData
    {
        public string Version { get; set; }
        public Category Tree { get; set; }
        public string HotVersion { get; set; }
        public List<HotCategory> Hot { get; set; }
    }

    public class Resources
    {
        public string Version { get; set; }
        public List<ServiceGroup> Services { get; set; }
        public Dictionary<string, string> Sdp { get; set; }
        public ResourceFormat Format { get; set; }
        public Dictionary<string, string> Pages { get; set; }
        public List<Ad> Ads { get; set; }
        public List<Incident> Incidents { get; set; }
        public List<Region> Regions { get; set; }
        public Dictionary<string, string> Features { get; set; }
        public List<Offer> Offers { get; set; }
        public Dictionary<string, string> Carriers { get; set; }
        public Upgrade Upgrade { get; set; }
        public Dictionary<string, string> Provider { get; set; }
        /// <summary>The address forms (ACE40_TEMPLATE): per region, the fields of each line.</summary>
        public ProtoACE40Template Ace40Template { get; set; }
        /// <summary>The feedback forms (FEEDBACK): the items of each type, generic, poilist, poidetail and rateme.</summary>
        public ProtoFeedbackGroup Feedback { get; set; }
        /// <summary>The billboard ads shown during navigation; adsUrl may start with {base}, this server's address; poi.poiId names the ad's place.</summary>
        public List<ProtoBillBoardAds> BillBoardAds { get; set; }
    }

    public class Offer
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public double Price { get; set; }
        public string Currency { get; set; }
        public bool Cancellable { get; set; }
        public string BillingSourceType { get; set; }
    }

    public class Upgrade
    {
        public string Latest { get; set; }
        /// <summary>The build number of the latest version.</summary>
        public string Build { get; set; }
        public string Minimum { get; set; }
    }

    public class ServiceGroup
    {
        public string Path { get; set; }
        public List<string> Actions { get; set; } = new List<string>();
        public List<string> Entries { get; set; } = new List<string>();
    }

    public class ResourceFormat
    {
        public string Version { get; set; }
        public List<string> AudioFormats { get; set; }
        public string ImageType { get; set; }
    }

    public class Ad
    {
        public string Type { get; set; }
        public string Value { get; set; }
    }

    public class Incident
    {
        public double Lat { get; set; }
        public double Lon { get; set; }
        public int Severity { get; set; }
        public int Type { get; set; }
        public int Delay { get; set; }
        public string Message { get; set; }
    }

    public class Region
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public long SizeInBytes { get; set; }
    }
}
