// Stand-in for Xamarin.Essentials Browser: records the address the app opens.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            DeviceRequests.Add("Browser: " + uri);
            return Task.CompletedTask;
        }
    }
}
