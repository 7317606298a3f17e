// Stand-in for Xamarin.Essentials MainThread: runs on the host's main loop through Xamarin.Forms.
using System;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        // on the main loop already: run now, as on the phone
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (Device.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(action);
            else
                action();
        }
    }
}
