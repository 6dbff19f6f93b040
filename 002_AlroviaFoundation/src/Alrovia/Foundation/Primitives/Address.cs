/*
 * Models a postal address with a geographic position and turns it into display text. Both
 * constructors leave every text field non-null and give Location its own coordinate instance, an
 * unknown one when no position is set. The == operator first requires both positions to be known
 * and less than 2 metres apart, then requires every text field to match after trimming. Equals and
 * GetHashCode keep the inherited reference-based behaviour. The extension class builds text by
 * joining non-empty fields with a comma and space, or only a space before a zip code.
 */
using System;
using System.Device.Location;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace Alrovia.Foundation.Primitives
{
    [KnownType(typeof(Address))]
    [DataContract]
    [XmlInclude(typeof(Address))]
    public class Address
    {
        #region Public properties

        /// <summary>
        /// Starts as an unknown coordinate, which == and IsSamePosition treat as never matching any
        /// other position.
        /// </summary>
        [DataMember]
        public GeoCoordinate Location
        {
            get;
            set;
        }

        [DataMember]
        public string Street
        {
            get;
            set;
        }

        [DataMember]
        public string City
        {
            get;
            set;
        }

        [DataMember]
        public string State
        {
            get;
            set;
        }

        [DataMember]
        public string County
        {
            get;
            set;
        }

        [DataMember]
        public string Country
        {
            get;
            set;
        }

        [DataMember]
        public string Zip
        {
            get;
            set;
        }

        #endregion

        #region Construct functions

        public Address()
        {
            Location = new GeoCoordinate();
            Street = string.Empty;
            City = string.Empty;
            State = string.Empty;
            County = string.Empty;
            Country = string.Empty;
            Zip = string.Empty;
        }

        /// <summary>
        /// Throws if addr is null. The strings are shared, which is harmless because strings are
        /// immutable, but the position is rebuilt so later changes to one address's GeoCoordinate
        /// don't reach the other.
        /// </summary>
        public Address(Address addr)
        {
            Street = addr.Street;
            City = addr.City;
            State = addr.State;
            County = addr.County;
            Country = addr.Country;
            Zip = addr.Zip;
            Location = new GeoCoordinate();
            // An unknown source position is not copied, so the copy keeps the fresh unknown
            // coordinate made just above.
            if (!addr.Location.IsUnknown)
            {
                Location = new GeoCoordinate(addr.Location.Latitude, addr.Location.Longitude, addr.Location.Altitude,
                    addr.Location.HorizontalAccuracy, addr.Location.VerticalAccuracy, addr.Location.Speed,
                    addr.Location.Course);
            }
        }

        #endregion

        #region Override operators

        /// <summary>
        /// Defined through == so the two operators always give opposite answers.
        /// </summary>
        public static bool operator !=(Address left, Address right)
        {
            return !(left == right);
        }

        // Override the == operator to check whether all properties are equal
        public static bool operator ==(Address left, Address right)
        {
            // If either is null, they are equal only when both are null.
            if (Object.Equals(null, left) || Object.Equals(null, right))
                return Object.Equals(left, right);

            //Check address distance only when address.Location is available
            bool isSame = false;
            // GetDistanceTo measures in metres and needs both positions known, so an address with
            // an unknown position is never == another, not even when it is compared with itself.
            if (!left.Location.IsUnknown && !right.Location.IsUnknown)
            {
                // Example: points 1.5 m apart count as the same place, while points 2 m or more
                // apart do not, and the text fields are then not checked.
                isSame = left.Location.GetDistanceTo(right.Location) < 2;
            }
            //Only when location is same, check every field
            if (isSame)
            {
                // Both sides of each field are trimmed, so "San Jose " matches "San Jose";
                // CompareTo is culture-sensitive and case still matters.
                isSame =
                    (((left.Street.Trim().CompareTo(right.Street.Trim()) == 0) &&
                      (left.City.Trim().CompareTo(right.City.Trim()) == 0) &&
                      (left.State.Trim().CompareTo(right.State.Trim()) == 0) &&
                      (left.Country.Trim().CompareTo(right.Country.Trim()) == 0) &&
                      (left.County.Trim().CompareTo(right.County.Trim()) == 0) &&
                      ((left.Zip.Trim().CompareTo(right.Zip.Trim()) == 0))));
            }

            return isSame;
        }

        // Override the Equals method
        public override bool Equals(object obj)
        {
            // Reference equality inherited from object, so Equals and hash-based collections see
            // two separate instances as different even when == says they match.
            return base.Equals(obj);
        }

        // Override the GetHashCode method
        public override int GetHashCode()
        {
            // An identity hash that stays consistent with the reference-based Equals above.
            return base.GetHashCode();
        }

        #endregion
    }

    public static class AddressExtension
    {
        private const string SPACE_DECOLLATOR = " ";
        private const string COMMA_DECOLLATOR = ",";

        /// <summary>
        /// Actually format the street, city, state, US zip : 1234 1st St, San Jose, CA 10101
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public static string FormatAddress(this Address location, bool formatZip = true)
        {
            StringBuilder formatedAddress = new StringBuilder();
            FormatAddressField(location.Street, formatedAddress);
            // With formatZip false the zip is left out, giving "1234 1st St, San Jose, CA" instead
            // of "1234 1st St, San Jose, CA 10101"; an empty street makes the result start at the
            // city, and an all-empty address gives an empty string.
            string secondLineAddress = location.FormatSecondLine(formatZip);
            if (secondLineAddress.Length > 0)
            {
                FormatAddressField(secondLineAddress, formatedAddress);
            }
            return formatedAddress.ToString();
        }

        /// <summary>
        /// Actually format the city, state, US zip : San Jose, CA 10101
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public static string FormatSecondLine(this Address location, bool formatZip = true)
        {
            StringBuilder formatedAddress = new StringBuilder();
            FormatAddressField(location.City, formatedAddress);
            // County stands in only when State is empty, so the two are never shown together.
            if (location.State.Length > 0)
            {
                FormatAddressField(location.State, formatedAddress);
            }
            else
            {
                FormatAddressField(location.County, formatedAddress);
            }
            if (formatZip)
            {
                // The zip flag makes the separator a single space, so it reads "CA 10101" rather
                // than "CA, 10101"; with no preceding text the zip stands alone with no leading
                // space.
                FormatAddressField(location.Zip, formatedAddress, true);
            }
            return formatedAddress.ToString();
        }

        /// <summary>
        /// Extrat name from address 
        /// Prioroty: street > city > city+state+zip
        /// If only have address, use street as name
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public static string ExtractName(this Address location)
        {
            // A null address yields an empty name rather than throwing.
            string name = string.Empty;
            if (location != null)
            {
                if (location.Street.Length > 0)
                {
                    name = location.Street;
                }
                else if (location.City.Length > 0)
                {
                    name = location.City;
                }
                else
                {
                    // Reached only when Street and City are empty, so the text is the state, or
                    // the county when there is no state, followed by the zip, e.g. "CA 10101"; it
                    // is empty when those fields are empty too.
                    name = location.FormatSecondLine();
                }
            }
            return name;
        }

        /// <summary>
        /// Whether the address has a known position (not at 0 latitude or longitude)
        /// </summary>
        public static bool IsAddressValid(this Address location)
        {
            // An unknown position is rejected before its coordinates are read.
            if (location.Location == null || location.Location.IsUnknown)
            {
                return false;
            }
            // A coordinate of exactly 0 is taken as unset, so a point lying on the equator or the
            // prime meridian also returns false.
            return location.Location.Latitude != 0 && location.Location.Longitude != 0;
        }

        /// <summary>
        /// Applies the same 2-metre test as == without comparing any text; returns false when
        /// either address is null or its position is unknown.
        /// </summary>
        public static bool IsSamePosition(this Address current, Address other)
        {
            bool isSame = false;
            if (current != null && other != null && !current.Location.IsUnknown && !other.Location.IsUnknown)
            {
                isSame = (current.Location.GetDistanceTo(other.Location) < 2);
            }
            return isSame;
        }

        /// <summary>
        /// Appends one field and skips null or empty ones; when text already precedes it, a comma
        /// and space go before it, or only a space when isZip is set.
        /// </summary>
        private static void FormatAddressField(string addressField, StringBuilder addressBuilder, bool isZip = false)
        {
            if (addressField != null && addressField.Length > 0)
            {
                if (addressBuilder.Length > 0)
                {
                    if (!isZip)
                    {
                        addressBuilder.Append(COMMA_DECOLLATOR);
                    }
                    addressBuilder.Append(SPACE_DECOLLATOR);
                }
                addressBuilder.Append(addressField);
            }
        }

        /// <summary>
        /// Works like FormatAddressField with isZip set: a non-empty field is preceded by a space
        /// only when the builder already holds text.
        /// </summary>
        private static void FormatZipField(string addressField, StringBuilder addressBuilder)
        {
            if (addressField != null && addressField.Length > 0)
            {
                if (addressBuilder.Length > 0)
                {
                    addressBuilder.Append(SPACE_DECOLLATOR);
                }
                addressBuilder.Append(addressField);
            }
        }
    }
}
