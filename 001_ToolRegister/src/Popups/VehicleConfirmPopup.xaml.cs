/*
 * Two-choice popup whose button captions come from the caller. The action receives the caption of
 * the pressed button rather than a yes/no flag, so the caller tells the answer apart by comparing
 * text.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleConfirmPopup : PopupPage
    {
        Action<string> _action;

        /// <summary>
        /// Either button closes the popup and then passes its text to the action.
        /// </summary>
        public VehicleConfirmPopup(string _Heading, string _Message, string YesButtenText, string NoButtenText, Action<string> action)
        {
            InitializeComponent();
            Heading.Text = _Heading;
            Message.Text = _Message;
            BtnY.Text = YesButtenText;
            BtnN.Text = NoButtenText;
            _action = action;
        }

        private async void Yes_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
            // If both captions are equal, the action cannot tell which button was pressed.
            _action((sender as Button).Text);
        }

        private async void No_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
            _action((sender as Button).Text);
        }
    }
}
