// Stands in for Plugin.Geolocator's CrossGeolocator: the position comes from MELBEVEX_POSITION ("lat,lon") or a test.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    /// <summary>
    /// Returns the set position or throws when none is set, and both availability flags only test
    /// for a position; DesiredAccuracy and the GetPositionAsync arguments, timeout included, are
    /// ignored, unlike the plugin, which reads the device.
    /// </summary>
    public static class CrossGeolocator
    {
        public static Geolocator Current { get; } = new Geolocator();
    }

    public class Geolocator
    {
        /// <summary>The device's position; null means the GPS is off/unavailable. Starts from MELBEVEX_POSITION.</summary>
        public Position Position { get; set; } = Parse(Environment.GetEnvironmentVariable("MELBEVEX_POSITION"));

        public double DesiredAccuracy { get; set; } = 100;

        public bool IsGeolocationEnabled => Position != null;

        public bool IsGeolocationAvailable => Position != null;

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            var position = Position;
            if (position == null)
                throw new InvalidOperationException("Geolocation is unavailable.");
            return Task.FromResult(new Position(position.Latitude, position.Longitude));
        }

        static Position Parse(string text)
        {
            var parts = (text ?? "").Split(',');
            if (parts.Length == 2
                && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                return new Position(latitude, longitude);
            return null;
        }
    }
}
