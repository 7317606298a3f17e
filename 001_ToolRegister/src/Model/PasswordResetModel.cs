/*
 * Data holder for a reset: user name, new password, verification code.
 */
namespace ToolRegister.Model
{
    public class PasswordResetModel
    {
        public string UserName { get; set; }
        public string NewPassword { get; set; }
        public string VerificationCode { get; set; }
    }
}
