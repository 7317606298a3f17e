// Stand-in for the phone's other apps (browser, dialler, maps, share sheet): records what the app asked for, for the host to show.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public static class DeviceRequests
    {
        static readonly List<string> all = new List<string>();

        public static IReadOnlyList<string> All => all;

        public static string Last { get; private set; }

        public static event Action<string> Requested;

        internal static void Add(string request)
        {
            lock (all)
                all.Add(request);
            Last = request;
            Requested?.Invoke(request);
        }
    }
}
