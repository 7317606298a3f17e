// Stand-in for Xamarin.Essentials DeviceInfo: describes the machine the host runs on.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Xamarin.Essentials
{
    public enum DeviceIdiom
    {
        Unknown,
        Phone,
        Tablet,
        Desktop
    }

    public static class DeviceInfo
    {
        const string VendorFile = "/sys/class/dmi/id/sys_vendor";

        public static string Model => RuntimeInformation.OSDescription;

        public static string Name => Environment.MachineName;

        public static string Manufacturer => File.Exists(VendorFile) ? File.ReadAllText(VendorFile).Trim() : "Unknown";

        public static string VersionString => Environment.OSVersion.Version.ToString();

        /// <summary>
        /// Fixed to Desktop here, whereas Xamarin.Essentials reports the idiom of the device it
        /// runs on.
        /// </summary>
        public static DeviceIdiom Idiom => DeviceIdiom.Desktop;
    }
}
