/*
 * Defines a tabbed page whose layout comes from its XAML markup and otherwise keeps the behavior
 * of ExtendedTabbedPage.
 */
using ToolRegister.CustomControls;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Color = Xamarin.Forms.Color;
using Image = Xamarin.Forms.Image;
using Label = Xamarin.Forms.Label;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Views
{
    public partial class BottomPage : ExtendedTabbedPage
    {
        public BottomPage()
        {
            // Builds the XAML-declared children before the page is shown.
            InitializeComponent();
        }

        protected override void ChangeVisualState() { base.ChangeVisualState(); }
    }
}
