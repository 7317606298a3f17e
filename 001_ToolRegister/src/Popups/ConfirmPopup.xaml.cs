/*
 * The constructor fills the heading and message and keeps the action. Both handlers close the
 * popup before doing anything else.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPopup : PopupPage
    {
        Action _Yes;

        /// <summary>
        /// Yes closes the popup and then runs the action; No only closes it.
        /// </summary>
        public ConfirmPopup(string _Heading, string _Message, Action Yes)
        {
            InitializeComponent();
            Heading.Text = _Heading;
            Message.Text = _Message;
            _Yes = Yes;
        }

        /// <summary>
        /// The handler is async void, as event handlers must be, and the action runs only after the
        /// pop has finished.
        /// </summary>
        private async void Yes_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
            _Yes();
        }

        private async void No_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
