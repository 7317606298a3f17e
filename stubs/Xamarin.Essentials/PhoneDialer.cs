// Stand-in for Xamarin.Essentials PhoneDialer: records the number the app dials.
using System;

namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            DeviceRequests.Add("PhoneDialer: " + number);
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }
}
