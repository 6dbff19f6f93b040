/*
 * Holds a place record: name, contact details, rating, an Address and a category list kept as one
 * semicolon-terminated string. Only members marked DataMember take part in data contract
 * serialization, and Tag and Detail are also excluded from XML serialization, so neither
 * serializer writes those two. The category methods all split that one string on ';', and
 * AppendCategory and RemoveCategory rewrite it so each entry ends in a semicolon.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Alrovia.Foundation.Primitives
{
    [KnownType(typeof(POI))]
    [DataContract]
    [XmlInclude(typeof(POI))]
    public class POI
    {
        [DataMember]
        public string Identity
        {
            get;
            set;
        }

        [DataMember]
        public string AdsId
        {
            get;
            set;
        }

        [DataMember]
        public string Category
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string Description
        {
            get;
            set;
        }

        [DataMember]

        public string Phone
        {
            get;
            set;
        }

        [DataMember]
        public string Website
        {
            get;
            set;
        }

        [DataMember]
        public Address Address
        {
            get;
            set;
        }

        [DataMember]
        public string OrganicAds
        {
            get;
            set;
        }

        [DataMember]
        public float AverageRating {
            get;
            set;
        }

        [XmlIgnore]
        public object Tag
        {
            get;
            set;
        }

        [XmlIgnore]
        public object Detail
        {
            get;
            set;
        }

        /// <summary>
        /// Every string starts empty and Address starts as a new Address, so the category methods
        /// and the Address copy constructor can work on a freshly built object.
        /// </summary>
        public POI()
        {
            Identity = string.Empty;
            AdsId = string.Empty;
            Category = string.Empty;
            Name = string.Empty;
            Description = string.Empty;
            Phone = string.Empty;
            Website = string.Empty;
            Address = new Address();
            OrganicAds = string.Empty;
            AverageRating = 0.0f;
            Tag = null;
            Detail = null;
        }

        /// <summary>
        /// Throws if poi or poi.Address is null. The Address is deep-copied through its copy
        /// constructor, while Tag and Detail are shared references, so both POIs point to the same
        /// objects there.
        /// </summary>
        public POI(POI poi)
        {
            Identity = poi.Identity;
            AdsId = poi.AdsId;
            Category = poi.Category;
            Name = poi.Name;
            Description = poi.Description;
            Phone = poi.Phone;
            Website = poi.Website;
            OrganicAds = poi.OrganicAds;
            Tag = poi.Tag;
            Detail = poi.Detail;
            AverageRating = poi.AverageRating;
            Address = new Address(poi.Address);
         
        }

        /// <summary>
        /// Category holds the category names as "aaa;bbb;".
        /// </summary>
        public bool HasCategory(string category)
        {
            // Example: Category "aaa;bbb;" splits into "aaa", "bbb" and a trailing empty entry.
            // The match is exact and case-sensitive, and an empty category matches whenever
            // Category is empty or ends in ';'.
            return System.Array.IndexOf(Category.Split(';'), category) >= 0;
        }

        public void AppendCategory(string category)
        {
            // A duplicate is not added, and because of the empty entry an empty category is not
            // added either.
            if (!HasCategory(category))
            {
                // Expects Category to be empty or to end in ';': appending "bbb" to "aaa;" gives
                // "aaa;bbb;", but appending it to "aaa" gives "aaabbb;". A name containing ';' is
                // stored as several entries.
                Category = Category + category + ";";
            }
        }

        public void RemoveCategory(string category)
        {
            string categories = string.Empty;
            foreach (string name in Category.Split(';'))
            {
                // Drops every match and any empty entries, then rebuilds the string with a ';'
                // after each name, e.g. removing "aaa" from "aaa;bbb;aaa" gives "bbb;".
                if (name.Length > 0 && name != category)
                {
                    categories = categories + name + ";";
                }
            }
            Category = categories;
        }
    }
}
