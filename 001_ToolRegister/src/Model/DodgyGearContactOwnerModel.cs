namespace ToolRegister.Model
{
    /// <summary>
    /// A finder's message to a tool's owner, and the contact details shown to the owner.
    /// </summary>
    public class DodgyGearContactOwnerModel
    {
        public int ContactBy { get; set; }
        public int DeviceAssetsId { get; set; }
        public int CreatedBy { get; set; }
        public string Name { get; set; }
        public string MobileNumber { get; set; }
        public string Note { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public string ImageUniqueID { get; set; }
        public string strCreatedDate { get; set; }
    }
}
