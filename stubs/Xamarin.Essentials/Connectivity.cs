// Stand-in for Xamarin.Essentials Connectivity: access is what the host sets (Internet until then); a change raises ConnectivityChanged on the main thread.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess access = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => access;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        // the host's "network on" / "network off" command, as the phone's radio reports
        public static void Set(NetworkAccess value)
        {
            if (value == access)
                return;
            access = value;
            MainThread.BeginInvokeOnMainThread(() => ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value)));
        }
    }
}
