/*
 * Converts stops between the POI model and the ProtoStop wire message, in both directions.
 * Coordinates go through BasicGeoMath's integer and double conversions, and address fields are
 * copied across one by one. The POI's semicolon-separated category string is reduced to a single
 * numeric stopType by EnumFirstType and FindCategory, and ConvertType turns a stopType back into
 * one category name. The round trip loses data: the reverse direction reads neither isGeocoded nor
 * isShareAddress, and it restores only one category.
 */
using System;
using System.Linq;
using System.Device.Location;

using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Primitives;

using com.alrovia.framework.protocol;

namespace Alrovia.Service.Addressing
{
    internal class StopsHelper
    {
        /// <summary>
        /// Returns null for a null POI. Otherwise it fills the ProtoStop from the POI's Address,
        /// Name and categories. Address and its Location are read without checks, so both must be
        /// set.
        /// </summary>
        static public ProtoStop ConvertPOI2ProtoStop(POI poi)
        {
            if (poi == null)
            {
                return null;
            }

            ProtoStop stop = new ProtoStop();
            stop.lat = BasicGeoMath.ConvertCoordinate2Int(poi.Address.Location.Latitude);
            stop.lon = BasicGeoMath.ConvertCoordinate2Int(poi.Address.Location.Longitude);
            stop.country = poi.Address.Country;
            stop.county = poi.Address.County;
            stop.state = poi.Address.State;
            stop.city = poi.Address.City;
            stop.streetName = poi.Address.Street;
            // firstLine repeats the street here. The reverse conversion keeps whichever of
            // streetName and firstLine is longer.
            stop.firstLine = poi.Address.Street;
            stop.label = poi.Name;
            stop.lastLine = AddressExtension.FormatSecondLine(poi.Address, true);
            stop.zip = poi.Address.Zip;
            // These two flags come from category membership, separately from stopType, which holds
            // only the first recognised category.
            stop.isGeocoded = poi.HasCategory("Geocoding");
            stop.isShareAddress = poi.HasCategory("Shared");
            stop.stopType = EnumFirstType(poi);
            return stop;
        }

        /// <summary>
        /// Returns null for a null stop. String fields that are null or empty are skipped, so the
        /// new Address keeps its own defaults for them instead of receiving empty strings.
        /// </summary>
        static public POI ConvertProtoStop2POI(ProtoStop stop)
        {
            if (stop == null)
            {
                return null;
            }

            Address address = new Address();

            address.Location = new GeoCoordinate()
            {
                Latitude = BasicGeoMath.ConvertCoordinate2Double(stop.lat),

                Longitude = BasicGeoMath.ConvertCoordinate2Double(stop.lon)
            };

            // Street is first taken from streetName. It is replaced by firstLine only when
            // firstLine is longer: streetName "Main St" and firstLine "12 Main St" give "12 Main
            // St".
            if (stop.streetName != null && stop.streetName.Length > 0)
            {
                address.Street = stop.streetName;
            }

            if (stop.firstLine != null && stop.firstLine.Length > 0 && stop.firstLine.Length > address.Street.Length)
            {
                address.Street = stop.firstLine;
            }

            if (stop.city != null && stop.city.Length > 0)
            {
                address.City = stop.city;
            }

            if (stop.state != null && stop.state.Length > 0)
            {
                address.State = stop.state;
            }

            if (stop.country != null && stop.country.Length > 0)
            {
                address.Country = stop.country;
            }

            if (stop.county != null && stop.county.Length > 0)
            {
                address.County = stop.county;
            }

            if (stop.zip != null && stop.zip.Length > 0)
            {
                address.Zip = stop.zip;
            }

            POI poi = new POI()
            {
                Address = address
            };
            if (stop.label != null && stop.label.Length > 0)
            {
                poi.Name = stop.label;
            }

            // Only one category is appended, derived from stopType.
            poi.AppendCategory(ConvertType(stop.stopType));

            return poi;
        }

        /// <summary>
        /// Splits the category string on ';' and returns the FindCategory value of the first item
        /// that maps to a non-zero number. It returns zero if no item does or if the string is
        /// empty. For "aaa;bbb;" the items are "aaa", "bbb" and an empty string, and each goes
        /// through FindCategory's default case.
        /// </summary>
        static private Int32 EnumFirstType(POI poi)
        {
            // Test "aaa;bbb;"
            String category = poi.Category;
            Int32 sa_type = 0;
            if (category.Length > 0)
            {
                String[] arrayCategory = category.Split(';');
                if (arrayCategory.Count() > 0)
                {
                    foreach (String item in arrayCategory)
                    {
                        sa_type = FindCategory(item);
                        if (0 != sa_type)
                        {
                            break;
                        }
                    }
                }
            }

            return sa_type;
        }

        /// <summary>
        /// Maps one category name to its StopsAddressType as an integer. Names match exactly and
        /// case-sensitively, and anything unmatched, including an empty item, yields Generic.
        /// "Geocoding" maps to MapArea.
        /// </summary>
        static private Int32 FindCategory(String item)
        {
            StopsAddressType sa_type = StopsAddressType.Generic;
            switch (item)
            {
                case "Generic":
                    sa_type = StopsAddressType.Generic;
                    break;
                case "Airport":
                    sa_type = StopsAddressType.Airport;
                    break;
                case "Favorite":
                    sa_type = StopsAddressType.Favorite;
                    break;
                case "Recent":
                    sa_type = StopsAddressType.Recent;
                    break;
                case "Sponsor":
                    sa_type = StopsAddressType.Sponsor;
                    break;
                case "Geocoding":
                    sa_type = StopsAddressType.MapArea;
                    break;
                case "Waypoint":
                    sa_type = StopsAddressType.Waypoint;
                    break;
                default:
                    sa_type = StopsAddressType.Generic;
                    break;
            }
            return (Int32)sa_type;
        }

        /// <summary>
        /// Does the reverse lookup for ConvertProtoStop2POI. It casts the integer to
        /// StopsAddressType and picks the category name, falling back to "Generic" for any type
        /// without its own case, including values outside the enum.
        /// </summary>
        static private String ConvertType(Int32 type)
        {
            String category = "Generic";
            switch ((StopsAddressType)type)
            {
                case StopsAddressType.Airport:
                    category = "Airport";
                    break;
                case StopsAddressType.MapArea:
                    category = "Geocoding";
                    break;
                case StopsAddressType.Recent:
                    category = "Recent";
                    break;
                case StopsAddressType.Sponsor:
                    category = "Sponsor";
                    break;
                case StopsAddressType.Waypoint:
                    category = "Waypoint";
                    break;
                case StopsAddressType.Generic:
                    category = "Generic";
                    break;
                default:
                    category = "Generic";
                    break;
            }
            return category;
        }
    }
}
