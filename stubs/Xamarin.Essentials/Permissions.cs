// Stand-in for Xamarin.Essentials Permissions: the host grants every permission the app asks for.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            /// <summary>
            /// Always Granted here, whereas Xamarin.Essentials asks the platform, which can answer
            /// Denied.
            /// </summary>
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class Camera : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }
    }
}
