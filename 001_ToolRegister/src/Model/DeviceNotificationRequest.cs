namespace ToolRegister.Model
{
    /// <summary>
    /// Which page of the inbox or of the sent messages to fetch.
    /// </summary>
    public class DeviceNotificationRequest
    {
        public int UserID { get; set; }
        public MessageType type { get; set; }
        public int PageIndex { get; set; }
        public int RecordPerPage { get; set; }
    }
}
