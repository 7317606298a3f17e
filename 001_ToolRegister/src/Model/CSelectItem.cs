/*
 * A data holder whose only state is one Text property.
 */
namespace ToolRegister.Model
{
    public class CSelectItem
    {
        public string Text { get; set; }
    }
}
