using Xamarin.Forms;

namespace ToolRegister.CustomControls
{
    /// <summary>
    /// TabbedPage that the platform renderer can style; BottomPage derives from it.
    /// </summary>
    public class ExtendedTabbedPage : TabbedPage
    {
    }
}
