/*
 * Shows a popup that reports the user's pick as "save", "continue" or "cancel" to a callback given
 * at construction.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuspiciousContinuePopup : PopupPage
    {
        private Action<string> _action;
        /// <summary>
        /// The action must not be null, since every button handler invokes it without a check.
        /// </summary>
        public SuspiciousContinuePopup(Action<string> action)
        {
            InitializeComponent();
            _action = action;
        }

        private void Save_Clicked(object sender, EventArgs e)
        {
            _action.Invoke("save");
        }

        private void Continue_Clicked(object sender, EventArgs e)
        {
            _action.Invoke("continue");
        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            _action.Invoke("cancel");
        }

        /// <summary>
        /// Returning false leaves the back press unhandled, and no choice is passed to the
        /// callback.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
