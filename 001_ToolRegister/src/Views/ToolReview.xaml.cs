/*
 * Code-behind for a Xamarin.Forms page; its constructor builds the controls declared in the page's
 * XAML.
 */
using Xamarin.Forms;
using Acr.UserDialogs;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using ZXing;

namespace ToolRegister.Views
{
    public partial class ToolReview : ContentPage
    {
        public ToolReview()
        {
            InitializeComponent();
        }
    }
}
