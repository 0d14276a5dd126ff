// Stand-in for Plugin.Geolocator and Plugin.Geolocator.Abstractions (the device's GPS), which no
// registry here serves: it answers the position the device is configured with. Only the members
// ObroTra calls.
using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        /// <summary>
        /// The position the device reports; the device sets it from its configuration.
        /// </summary>
        public static Position DevicePosition { get; set; } = new Position(0, 0);

        public static ConfiguredGeolocator Current { get; } = new ConfiguredGeolocator();

        public class ConfiguredGeolocator
        {
            public Task<Position> GetPositionAsync(TimeSpan timeout)
            {
                return Task.FromResult(new Position(DevicePosition.Latitude, DevicePosition.Longitude));
            }
        }
    }
}
