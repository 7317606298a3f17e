using Xamarin.Forms;

namespace ToolRegister
{
    /// <summary>
    /// Editor drawn without the platform underline; the platform renderer removes the line.
    /// </summary>
    public class EditorWithoutUnderLine : Editor
    {
    }
}
