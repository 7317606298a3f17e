namespace ToolRegister.Model
{
    /// <summary>
    /// One signed-in device of the user.
    /// </summary>
    public class AppTokenModel
    {
        public int DeviceToken_idx { get; set; }
        public string PhoneModel { get; set; }
        public bool IsActive { get; set; }
    }
}
