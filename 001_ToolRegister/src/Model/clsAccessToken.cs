/*
 * Plain data of a login answer: token, user id and role, names, tool count and two flags, with no
 * logic.
 */
namespace ToolRegister.Model
{
    /// <summary>
    /// What a successful login returns.
    /// </summary>
    public class clsAccessToken
    {
        public string access_token { get; set; }
        public int Roleid { get; set; }
        public int User_Idx { get; set; }
        public string UserName { get; set; }
        public string FullName { get; set; }
        public string ContactNo { get; set; }
        public bool IsPasswordChanged { get; set; }
        public int TotalTools { get; set; }
        /// <summary>
        /// Has the same name as LogOutModel.IsCommonPassword.
        /// </summary>
        public bool IsCommonPassword { get; set; }
    }
}
