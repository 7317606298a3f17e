namespace ToolRegister.Model
{
    /// <summary>
    /// Hands a tool over to a new owner, who is reached by e-mail.
    /// </summary>
    public class TransferOwnershipModel
    {
        public int Deviceasset_idx { get; set; }
        public string Fname { get; set; }
        public string Email { get; set; }
    }
}
