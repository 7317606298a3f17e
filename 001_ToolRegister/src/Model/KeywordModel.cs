namespace ToolRegister.Model
{
    /// <summary>
    /// A choice in a pick list: the text shown and its id.
    /// </summary>
    public class KeywordModel
    {
        public string Text { get; set; }
        public int Value { get; set; }
    }
}
