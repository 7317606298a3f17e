using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class FeedbackPage : ContentPage
    {
        /// <summary>
        /// The feedback text, the message and Send are bound to FeedbackPageViewModel.
        /// </summary>
        public FeedbackPage()
        {
            InitializeComponent();
        }
    }
}
