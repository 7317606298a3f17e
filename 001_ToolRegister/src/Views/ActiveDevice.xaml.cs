using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class ActiveDevice : ContentPage
    {
        /// <summary>
        /// The signed-in devices and their sign-out buttons are bound to ActiveDeviceViewModel.
        /// </summary>
        public ActiveDevice()
        {
            InitializeComponent();
        }
    }
}
