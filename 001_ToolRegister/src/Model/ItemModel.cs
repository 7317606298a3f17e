namespace ToolRegister.Model
{
    /// <summary>
    /// A choice whose value is text.
    /// </summary>
    public class ItemModel
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }
}
