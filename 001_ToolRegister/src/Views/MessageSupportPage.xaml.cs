using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class MessageSupportPage : ContentPage
    {
        /// <summary>
        /// Subject, description, picture and Send are bound to MessageSupportPageViewModel.
        /// </summary>
        public MessageSupportPage()
        {
            InitializeComponent();
        }
    }
}
