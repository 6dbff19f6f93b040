/*
 * Serializable data types for the POI category tree and for two operation results that carry lists
 * of categories or airport POIs, with success and error state inherited from AsyncOperationResult.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace Alrovia.Service.Search
{
    [XmlInclude(typeof(POICategory))]
    [KnownType(typeof(POICategory))]
    [DataContract]
    public class POICategory
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string FocusImage { get; set; }

        [DataMember]
        public string UnfocusImage { get; set; }

        /// <summary>
        /// Children use the same type, so categories form a tree of any depth.
        /// </summary>
        [DataMember]
        public List<POICategory> SubCategories { get; set; }

        /// <summary>
        /// Every string starts empty and the child list empty, so no member is null after
        /// construction.
        /// </summary>
        public POICategory()
        {
            Id = string.Empty;
            Name = string.Empty;
            FocusImage = string.Empty;
            UnfocusImage=string.Empty;            
            SubCategories = new List<POICategory>();
        }
    }

    public class HotCategoryResult : AsyncOperationResult
    {
        public HotCategoryResult()
        {
            HotCategories = new List<POICategory>();
        }
        public IList<POICategory> HotCategories { get; set; }
    }

    public class AirportsResult : AsyncOperationResult
    {
        /// <summary>
        /// Not initialized here, so it stays null until a caller assigns it.
        /// </summary>
        public IList<Alrovia.Foundation.Primitives.POI> Airports { get; set; }
    }
}
