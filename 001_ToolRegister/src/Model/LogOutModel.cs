/*
 * Carries the device registration values as plain properties with no logic; AppName takes its
 * value from Common.AppNames.
 */
using ToolRegister.Helpers;

namespace ToolRegister.Model
{
    /// <summary>
    /// Registers this device's push token and details with the server after a login.
    /// </summary>
    public class LogOutModel
    {
        /// <summary>
        /// Has the same name as the IsCommonPassword flag that clsAccessToken returns on login.
        /// </summary>
        public bool IsCommonPassword { get; set; }
        public string DeviceToken { get; set; }
        public string DeviceOS { get; set; }
        public int UserID { get; set; }
        public string SerialNo { get; set; }
        public bool IsOnProduction { get; set; }
        public Common.AppNames AppName { get; set; }
        public string AppVersion { get; set; }
        public string PhoneModel { get; set; }
        public string PhoneName { get; set; }
        public string Manufacturer { get; set; }
        public string VersionString { get; set; }
        public string Idiom { get; set; }
    }
}
