/*
 * Shows a web view whose source comes from a static view-model value, framed by a loading
 * indicator.
 */
using Acr.UserDialogs;
using ToolRegister.ViewModels;
using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class PdfShowPage : ContentPage
    {
        public PdfShowPage()
        {
            InitializeComponent();
            UserDialogs.Instance.ShowLoading();

            // Read once at construction, so res must already hold the content before this page is
            // created.
            webview.Source = ToolsAndEquipmentViewModel.res;

            UserDialogs.Instance.HideLoading();
        }
    }
}
