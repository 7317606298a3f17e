using Xamarin.Forms;

namespace ToolRegister
{
    /// <summary>
    /// Entry drawn without the platform underline; the platform renderer removes the line.
    /// </summary>
    public class EntryWithoutUnderLine : Entry
    {
    }
}
