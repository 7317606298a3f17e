/*
 * Data holder for a password change: user id, name, old and new password.
 */
namespace ToolRegister.Model
{
    public class ChangePassword
    {
        public int User_Idx { get; set; }
        public string UserName { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
