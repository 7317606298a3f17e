using Xamarin.Essentials;

namespace ToolRegister.Helpers
{
    /// <summary>
    /// The signed-in user's values, each kept in Preferences under the property's own name, so
    /// code that reads Preferences "UserID" and Settings.UserID sees the same value. UserName is
    /// the exception: "UserName" is the login page's remembered name, which outlives sign-out.
    /// Password is kept in SecureStorage, as Preferences are plain text; an empty value removes it.
    /// </summary>
    public static class Settings
    {
        public static string AccessToken
        {
            get => Preferences.Get(nameof(AccessToken), string.Empty);
            set => Preferences.Set(nameof(AccessToken), value);
        }

        public static string UserName
        {
            get => Preferences.Get("SignedInUserName", string.Empty);
            set => Preferences.Set("SignedInUserName", value);
        }

        public static string Password
        {
            get => SecureStorage.GetAsync(nameof(Password)).GetAwaiter().GetResult() ?? string.Empty;
            set
            {
                if (string.IsNullOrEmpty(value))
                    SecureStorage.Remove(nameof(Password));
                else
                    SecureStorage.SetAsync(nameof(Password), value).GetAwaiter().GetResult();
            }
        }

        public static int UserID
        {
            get => Preferences.Get(nameof(UserID), 0);
            set => Preferences.Set(nameof(UserID), value);
        }

        public static int RoleID
        {
            get => Preferences.Get(nameof(RoleID), 0);
            set => Preferences.Set(nameof(RoleID), value);
        }

        public static string FullName
        {
            get => Preferences.Get(nameof(FullName), string.Empty);
            set => Preferences.Set(nameof(FullName), value);
        }

        public static string Name
        {
            get => Preferences.Get(nameof(Name), string.Empty);
            set => Preferences.Set(nameof(Name), value);
        }

        public static string Mobile
        {
            get => Preferences.Get(nameof(Mobile), string.Empty);
            set => Preferences.Set(nameof(Mobile), value);
        }

        public static string DeviceToken
        {
            get => Preferences.Get(nameof(DeviceToken), string.Empty);
            set => Preferences.Set(nameof(DeviceToken), value);
        }

        public static string Androidserial
        {
            get => Preferences.Get(nameof(Androidserial), string.Empty);
            set => Preferences.Set(nameof(Androidserial), value);
        }
    }
}
