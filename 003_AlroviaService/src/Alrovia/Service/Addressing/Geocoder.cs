/*
 * Wraps the event-driven address lookups of PointOfInterestParser in Tasks. Each public method
 * starts a task that returns a failed result when its argument is null. Otherwise the task calls a
 * private method that creates a new parser, subscribes to its completion event, sends the request
 * and then blocks on a ManualResetEventSlim until the event fires or TIME_OUT_VALUE seconds pass.
 * The event handler copies the parser's result into a local variable, which the private method
 * returns, so after a timeout the caller gets whatever that local held at the start.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Threading.Tasks;
using Alrovia.Foundation.Primitives;
using Alrovia.Foundation.Network;

namespace Alrovia.Service.Addressing
{
	public class GeocodingResult : AsyncOperationResult 
	{
		public IList<Address> Result { get; set; }
	}

	public class Geocoder
	{
		/// <summary>
		/// Seconds each blocking lookup waits for its completion event; 60 gives new TimeSpan(0, 0,
		/// 60), one minute.
		/// </summary>
		const int TIME_OUT_VALUE = 60;

		#region Public Methods

		public Task<GeocodingResult> GeoCodingAsync(Address source)
		{
			Task<GeocodingResult> t = new Task<GeocodingResult>(() =>
			{
				if (null == source)
				{
					return new GeocodingResult
					{
						IsSuccessful = false,
						Result = new List<Address>(),
						Error = new Error {}
					};
				}
				return GeoCoding(source);
			});
			// Started here so the returned task is already running; awaiting a task that was never
			// started would not complete.
			t.Start();

			return t;
		}

		public Task<ReverseGeocodingResult> ReverseGeocodingAsync(GeoCoordinate location)
		{
			Task<ReverseGeocodingResult> t = new Task<ReverseGeocodingResult>(() => 
			{
				if (null == location)
				{
					return new ReverseGeocodingResult 
					{
						IsSuccessful = false,
						Result = new Address (),
						Error = new Error {}
					};
				}
				return ReverseGeocoding (location);
			});
			t.Start ();

			return t;
		}

		#endregion

		#region Private methods

		private ReverseGeocodingResult ReverseGeocoding(GeoCoordinate location)
		{
			ReverseGeocodingResult retValue = new ReverseGeocodingResult();

			var done = new System.Threading.ManualResetEventSlim(false);
			PointOfInterestParser parser = new PointOfInterestParser();

			parser.ReverseGeocodeCompleted += (object sender, EventArgs args) =>
			{
				var reversegeocoder = sender as PointOfInterestParser;
				if (reversegeocoder != null)
				{
					retValue = reversegeocoder.ReverseGeocodingResult;
				}

				done.Set();
			};

			parser.SendReverseGeocodeRequest(location.Latitude, location.Longitude, 3000);

			// The bool from Wait is not checked, so after a timeout retValue is still the bare
			// ReverseGeocodingResult created above.
			done.Wait(new TimeSpan(0, 0, TIME_OUT_VALUE));

			return retValue;
		}

		private GeocodingResult GeoCoding(Address source)
		{
			// Preset to failure so that a timeout, or a handler whose sender is not a parser,
			// still returns a failed result with an empty list.
			GeocodingResult retValue = new GeocodingResult
			{
				IsSuccessful = false,
				Result = new List<Address>(),
				Error = new Error {}
			};

			var done = new System.Threading.ManualResetEventSlim(false);

			PointOfInterestParser parser = new PointOfInterestParser();

			parser.ValidateAddressCompleted += (object sender, EventArgs args) =>
			{
				var geocoder = sender as PointOfInterestParser;
				if (geocoder != null)
				{
					retValue = geocoder.ValidAddressResult;
				}

				done.Set();
			};

			parser.SendValidateAddressRequest(source, 3001);

			done.Wait(new TimeSpan(0, 0, TIME_OUT_VALUE));

			return retValue;
		}
			#endregion
	}
}
