using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPop_Up : PopupPage
    {
        Action _Ok;

        /// <summary>
        /// A message with one OK button; OK closes the popup and then runs the optional action.
        /// </summary>
        public AlertPop_Up(string _Heading, string _Message, Action Ok = null)
        {
            InitializeComponent();
            Heading.Text = _Heading;
            Message.Text = _Message;
            _Ok = Ok;
        }

        private async void Ok_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
            _Ok?.Invoke();
        }
    }
}
