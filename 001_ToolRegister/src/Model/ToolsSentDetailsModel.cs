namespace ToolRegister.Model
{
    /// <summary>
    /// Which page of the tool list to fetch.
    /// </summary>
    public class ToolsSentDetailsModel
    {
        public int PageIndex { get; set; }
        public int RecordPerPage { get; set; }
    }
}
