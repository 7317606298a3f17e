// Stand-in for Xamarin.Essentials Geolocation: the position is the one the host feeds; null until then.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        static Location current;

        // the host's "location LAT LON" command
        public static void Feed(double latitude, double longitude) => current = new Location(latitude, longitude);

        public static Task<Location> GetLocationAsync() => Task.FromResult(current);
    }
}
