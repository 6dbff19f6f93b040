/*
 * Converts addresses and points of interest between the app's Address/POI types and the navigation
 * SDK's types, in both directions. Only the Movie and Lodging categories are mapped, to fixed SDK
 * IDs, and the "shortMessage" extra attribute becomes the POI's OrganicAds.
 * ConvertPointOfInterest2POI stores the SDK object in Tag, and ConvertPOI2PointOfInterest reuses
 * that object when Tag is set, so attributes it never writes, such as extra attributes and other
 * category IDs, carry through a round trip. Street text is adjusted on the way in: a longer
 * formatted address replaces the street name, and a cross street is appended.
 */
namespace Alrovia.Service
{
    using System;
    using System.Device.Location;
    using System.Text;
    using Tn.NavSdk.Events.CX;
    using Alrovia.Foundation.IO;
	using Alrovia.Foundation.Primitives;

	internal class PointOfInterestHelper
	{
		/// <summary>
		/// Returns null for a null POI. Location and each address field are copied only when the
		/// SDK reports it present.
		/// </summary>
		public static Alrovia.Foundation.Primitives.Address ConvertPOI2Address(PointOfInterest POI)
		{
			if (POI == null)
				return null;

			Alrovia.Foundation.Primitives.Address destination = new Alrovia.Foundation.Primitives.Address();

			if (POI.hasLocation())
			{
				destination.Location = new GeoCoordinate();
				destination.Location.Latitude = POI.getLocation().getLatitude();
				destination.Location.Longitude = POI.getLocation().getLongitude();
				destination.Location.Altitude = POI.getLocation().getAltitude();
			}
			//SDK never set default value when address is null
			if (POI.hasAddress())
			{
				Tn.NavSdk.Events.CX.Address navsdkAddress = POI.getAddress();             
				if (navsdkAddress.hasStreetName())
				{
					destination.Street = navsdkAddress.getStreetName();
				}

				// The formatted address wins only if it is longer. For example, "Main St" is
				// replaced by "100 Main St, Springfield".
				if(navsdkAddress.hasFormattedAddress() && navsdkAddress.getFormattedAddress().Length > destination.Street.Length)
				{
					destination.Street = navsdkAddress.getFormattedAddress();
				}
              
				if (navsdkAddress.hasCity())
				{
					destination.City = navsdkAddress.getCity();
				}

				if (navsdkAddress.hasStateCode())
				{
					destination.State = navsdkAddress.getStateCode();
				}
				//if the state we get by the key of stateCode is empty, try get it by the key of province
				if (destination.State.Length == 0 && navsdkAddress.hasProvince())
				{
                    destination.State = navsdkAddress.getProvince();
				}

                if (navsdkAddress.hasCounty())
                {
                    destination.County = navsdkAddress.getCounty();
                }

				if (navsdkAddress.hasCountry())
				{
					destination.Country = navsdkAddress.getCountry();
				}
				//if the country we get by the key of country is empty, try get it by the key of countryCode
				if (navsdkAddress.hasCountryCode() && destination.Country.Length == 0)
				{
					destination.Country = navsdkAddress.getCountryCode();
				}

				if (navsdkAddress.hasPostalCode())
				{
					destination.Zip = navsdkAddress.getPostalCode();
				}

				// Runs last so the cross street is joined to the final Street value.
				AppendCrossStreetToStreet(destination, navsdkAddress);
			}
			return destination;
		}

		/// <summary>
		/// Example: "MAIN ST" with cross street "1ST AVE" ends in an upper-case letter and gives
		/// "MAIN ST AT 1ST AVE", while "Main St" gives "Main St at 1st Ave". Nothing is appended
		/// when either trimmed part is empty.
		/// </summary>
		static void AppendCrossStreetToStreet(Alrovia.Foundation.Primitives.Address source, Tn.NavSdk.Events.CX.Address address)
		{
			var street = source.Street.Trim();

			string crossStreet = string.Empty;

			if (address.hasCrossStreetName())
			{
				crossStreet = address.getCrossStreetName().Trim();
			}

			if (crossStreet.Length > 0 && street.Length > 0)
			{
				string joinWord = "at";
				if (char.IsUpper(street[street.Length - 1]))
					joinWord = joinWord.ToUpper();

				StringBuilder builder = new StringBuilder(street);
				builder.Append(" ");
				builder.Append(joinWord);
				builder.Append(" ");
				builder.Append(crossStreet);

				source.Street = builder.ToString();
			}
		}

		/// <summary>
		/// The street also becomes the formatted address, and it becomes the city when City is
		/// empty. Country is sent as both country and country code.
		/// </summary>
		public static Tn.NavSdk.Events.CX.Address ConvertAddress2NavsdkAddress(Alrovia.Foundation.Primitives.Address location)
		{
			if (null == location)
				return null;

			Tn.NavSdk.Events.CX.Address navsdkAdd = new Tn.NavSdk.Events.CX.Address(); 
			navsdkAdd.setStreetName(location.Street);
			
            if (location.Street != null && location.Street.Length > 0)
                navsdkAdd.setFormattedAddress(location.Street);

            if (location.City != null && location.City.Length > 0)
                navsdkAdd.setCity(location.City);
            else if (location.Street != null && location.Street.Length > 0)
                navsdkAdd.setCity(location.Street);


			navsdkAdd.setCountry(location.Country);
			navsdkAdd.setCountryCode(location.Country);
            
            navsdkAdd.setPostalCode(location.Zip);

            navsdkAdd.setStateCode(location.State);
            navsdkAdd.setCounty(location.County);


			return navsdkAdd;
		}

		/// <summary>
		/// Starts from the SDK object kept in Tag when there is one, so its existing data is
		/// updated rather than rebuilt.
		/// </summary>
		public static Tn.NavSdk.Events.CX.PointOfInterest ConvertPOI2PointOfInterest(Alrovia.Foundation.Primitives.POI location)
		{
			if (location == null)
				return null;

			Tn.NavSdk.Events.CX.PointOfInterest navsdkPOI = new Tn.NavSdk.Events.CX.PointOfInterest();

			if (location.Tag != null)
				navsdkPOI = location.Tag as Tn.NavSdk.Events.CX.PointOfInterest;

			navsdkPOI.setAddress(ConvertAddress2NavsdkAddress(location.Address));

			Tn.NavSdk.Events.CX.Location navsdkLoc = new Tn.NavSdk.Events.CX.Location();
			navsdkLoc.setLatitude(location.Address.Location.Latitude);
			navsdkLoc.setLongitude(location.Address.Location.Longitude);
			navsdkLoc.setAltitude(location.Address.Location.Altitude);
			navsdkPOI.setLocation(navsdkLoc);

			// convert POI id to the sdk category
			long result = 0;
			// A non-numeric Identity leaves the POI id at 0.
			long.TryParse(location.Identity, out result);
			navsdkPOI.setPoiId(result);
			navsdkPOI.setAdID(location.AdsId);
			SetCategoryToNavsdkPOI(navsdkPOI, location);

			navsdkPOI.setName(location.Name);
			navsdkPOI.setDescription(location.Description);
			navsdkPOI.setPhone(location.Phone);
			navsdkPOI.setPoiUrl(location.Website);
			navsdkPOI.setRating(location.AverageRating); 
            
			return navsdkPOI;
		}

		/// <summary>
		/// Fields are copied only when the SDK marks them present. The name goes through
		/// ConvertUTF8ToUnicode, but the description is used as is.
		/// </summary>
		public static Alrovia.Foundation.Primitives.POI ConvertPointOfInterest2POI(Tn.NavSdk.Events.CX.PointOfInterest navsdkPOI)
		{
			if (navsdkPOI == null)
				return null;

			Alrovia.Foundation.Primitives.POI location = new Alrovia.Foundation.Primitives.POI();

			if (navsdkPOI.hasPoiId())
				location.Identity = navsdkPOI.getPoiId().ToString();

			if (navsdkPOI.hasAdID())
				location.AdsId = navsdkPOI.getAdID();

            ExtractCategoryItems(location, navsdkPOI);
		
			// set name as decoded String, description, already decoded.
			if (navsdkPOI.hasName())
				location.Name = Alrovia.Foundation.IO.EncoderHelper.ConvertUTF8ToUnicode(navsdkPOI.getName());

			if (navsdkPOI.hasDescription())
				location.Description = navsdkPOI.getDescription();

			if (navsdkPOI.hasPhone())
				location.Phone = navsdkPOI.getPhone();

			if (navsdkPOI.hasPoiUrl())
				location.Website = navsdkPOI.getPoiUrl();

			if (navsdkPOI.hasRating())
				location.AverageRating = navsdkPOI.getRating();


			// add organic ads info to POI
			String oragicKey = "shortMessage";
			String oragicAds = GetPOIExtraInfoBykey(navsdkPOI, oragicKey);
			// OrganicAds is set only when the shortMessage attribute has a non-empty value.
			if (oragicAds != null && !string.IsNullOrEmpty(oragicAds))
			{
				location.OrganicAds = oragicAds;
			}

			location.Address = ConvertPOI2Address(navsdkPOI);

			// The SDK object is kept so that converting back with ConvertPOI2PointOfInterest can
			// reuse it.
			location.Tag = navsdkPOI;

			// With no name, one is derived from the converted address.
			if (string.IsNullOrEmpty(location.Name) && location.Address != null)
			{
				location.Name = location.Address.ExtractName();
			}
			return location;
		}

        /// <summary>
        /// SDK category IDs other than the two known ones are ignored.
        /// </summary>
        private static void ExtractCategoryItems(Alrovia.Foundation.Primitives.POI location, PointOfInterest navsdkPOI)
        {
            int count = navsdkPOI.categoryIdsCount();

            for (int i = 0; i < count; i++)
            {
                switch (navsdkPOI.getCategoryIds(i))
                {
                    case NavsdkCategoryID.MOVIE_ID:
                        location.AppendCategory("Movie");
                        break;
					case NavsdkCategoryID.LODGING_ID:
						location.AppendCategory("Lodging");
						break;
					default:
						break;
                }
            }
        }

		private static void SetCategoryToNavsdkPOI(PointOfInterest navsdkPOI, Alrovia.Foundation.Primitives.POI location)
		{
            if (location.HasCategory("Movie"))
            {
                AppendCategoryToNavsdkPOI(navsdkPOI, NavsdkCategoryID.MOVIE_ID);
            }

			if (location.HasCategory("Lodging"))
			{
				AppendCategoryToNavsdkPOI(navsdkPOI, NavsdkCategoryID.LODGING_ID);

			}
		}

        /// <summary>
        /// Appends the category only if absent; i reaches count only when the loop finds no match,
        /// so duplicates are never added.
        /// </summary>
        private static void AppendCategoryToNavsdkPOI(PointOfInterest navsdkPOI, int category)
        {
            int count = navsdkPOI.categoryIdsCount(); 
           
            int i = 0;           
            for (i = 0; i < count; i++)
            {
                if (navsdkPOI.getCategoryIds(i) == category)
                {
                    break;
                }
            }
           
            if(i == count)
            {
                navsdkPOI.appendCategoryIds(category);
            }
        }

		/// <summary>
		/// Keys match case-insensitively and the first match wins; the result is an empty string
		/// when no key matches or the POI is null.
		/// </summary>
		private static string GetPOIExtraInfoBykey(PointOfInterest navsdkPOI, string key)
		{
			string orginalAds = "";
			if (navsdkPOI != null)
			{
				int count = navsdkPOI.extraAttributesCount();
				if (count > 0)
				{
					for (int i = 0; i < count; i++)
					{
						Tn.NavSdk.Events.CX.StringKeyValuePair extraInfo = navsdkPOI.getExtraAttributes(i);
						if (string.Compare(key, extraInfo.getKey(), System.StringComparison.OrdinalIgnoreCase) == 0)
						{
							orginalAds = extraInfo.getValue();
							ClientLog.GetInstance().AddLog("POIId=" + navsdkPOI.getPoiId() + " Key=" + extraInfo.getKey() + "   Oragic Ads=" + orginalAds);
							break;
						}
					}
				}
			}

			return orginalAds;
		}
	}
}
