/*
 * Requests route directions from the device's current position to a given point and returns the
 * parsed reply. RouteService reads the position, builds the request address on the base URL held
 * in settings, and passes it to the injected request provider, which fetches the reply and
 * deserializes it into RootObject. Each route in that reply carries a Summary of length, travel
 * time and delay.
 */
using ObroTra.Interfaces;
using Plugin.Geolocator;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace ObroTra.Services
{
    public class RouteService : IRouteService
    {
        readonly IRequestProvider _requestProvider;
        public RouteService(IRequestProvider requestProvider)
        {
            _requestProvider = requestProvider;
        }
        public async Task<RootObject> GetRouteDirections(double latitude, double longitude)
        {
            // Waits at most ten seconds for a position fix, which becomes the start of the route,
            // while the method's arguments are its end.
            var location = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));
            UriBuilder uriBuilder = new UriBuilder(Helpers.Settings.Azure);
            uriBuilder.Path = "route/directions/json";
            // The query is "start:end", with each point written as "lat,lon". The invariant
            // culture keeps a latitude of 48.85 as "48.85"; a culture with a decimal comma would
            // write "48,85" and break the comma-separated pairs.
            uriBuilder.Query = "subscription-key=" + Keys.AzureSubscriptionKey + "&api-version=1.0&query="
                + location.Latitude.ToString(CultureInfo.InvariantCulture) + "," + location.Longitude.ToString(CultureInfo.InvariantCulture)
                + ":" + latitude.ToString(CultureInfo.InvariantCulture) + "," + longitude.ToString(CultureInfo.InvariantCulture);
            var uri = uriBuilder.ToString();
            var result = await _requestProvider.GetAsync<RootObject>(uri);
            return result;
        }
    }
    public class RootObject
    {
        public string formatVersion { get; set; }
        public string copyright { get; set; }
        public string privacy { get; set; }
        public List<Route> routes { get; set; }
    }

    public class Summary
    {
        public int lengthInMeters { get; set; }
        public int travelTimeInSeconds { get; set; }
        public int trafficDelayInSeconds { get; set; }
        public DateTime departureTime { get; set; }
        public DateTime arrivalTime { get; set; }
    }

    public class Route
    {
        public Summary summary { get; set; }
    }
}
