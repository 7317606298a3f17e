/*
 * Plain properties shared by the registration, profile-save and profile-load uses. Because the
 * same type goes both ways, a field that one use ignores stays at its default.
 */
using ToolRegister.Helpers;

namespace ToolRegister.Model
{
    /// <summary>
    /// Account details: sent on registration and profile save, returned by the profile load.
    /// </summary>
    public class SetUpAccountModel
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string FName { get; set; }
        public string LName { get; set; }
        public string Email { get; set; }
        public string MobileNumber { get; set; }
        public string CountryCodePreFix { get; set; }
        public string Address { get; set; }
        public string PostCode { get; set; }
        /// <summary>
        /// CountryId, OccupationID and RoleID are nullable, so null means "not given" rather than
        /// 0.
        /// </summary>
        public int? CountryId { get; set; }
        public string CountryName { get; set; }
        public string strDOB { get; set; }
        public int? OccupationID { get; set; }
        public int? RoleID { get; set; }
        public string WatchOrganizer { get; set; }
        public Common.AppNames AppName { get; set; }
        public string AppVersion { get; set; }
    }
}
