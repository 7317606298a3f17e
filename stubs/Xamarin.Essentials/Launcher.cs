// Stand-in for Xamarin.Essentials Launcher: records the address the app hands to another app.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            DeviceRequests.Add("Launcher: " + uri);
            return Task.CompletedTask;
        }
    }
}
