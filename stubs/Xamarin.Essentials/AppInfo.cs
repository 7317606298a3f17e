// Stand-in for Xamarin.Essentials AppInfo: the version of the host program.
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static Version Version => (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName().Version;

        public static string VersionString => Version.ToString(3);

        public static string BuildString => Version.Revision.ToString();
    }
}
