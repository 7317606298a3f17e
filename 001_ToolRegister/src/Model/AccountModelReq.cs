using ToolRegister.Helpers;

namespace ToolRegister.Model
{
    /// <summary>
    /// Login and version-check request; the version check and the registration answer with it too.
    /// </summary>
    public class AccountModelReq
    {
        public Common.AppNames AppName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Platform { get; set; }
        public string CurrentVersion { get; set; }
        public bool? IsEntryAvailable { get; set; }
        public bool UpdateAvailable { get; set; }
        public bool UpdateRequired { get; set; }
    }
}
