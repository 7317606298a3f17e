/*
 * Xamarin.Forms page code-behind whose constructor only loads its XAML-declared layout.
 */
using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class ForgetPasswordVeryficationPage : ContentPage
    {
        public ForgetPasswordVeryficationPage()
        {
            // Builds the XAML-declared controls; they stay null until this runs.
            InitializeComponent();
        }
    }
}
