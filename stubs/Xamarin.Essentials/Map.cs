// Stand-in for Xamarin.Essentials Map: records the position the app shows on a map.
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Map
    {
        public static Task OpenAsync(Location location)
        {
            DeviceRequests.Add(string.Format(CultureInfo.InvariantCulture, "Map: {0}, {1}", location.Latitude, location.Longitude));
            return Task.CompletedTask;
        }
    }
}
