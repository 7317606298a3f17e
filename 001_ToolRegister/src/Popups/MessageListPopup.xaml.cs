/*
 * Shows ItemModel entries under a heading and hands the picked entry to the caller's action.
 */
using System;
using System.Collections.Generic;
using ToolRegister.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageListPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        Action<ItemModel> _action;
        public MessageListPopup(List<ItemModel> items, Action<ItemModel> action, string _Heading)
        {
            InitializeComponent();
            Heading.Text = _Heading;
            ItemList.ItemsSource = items;
            _action = action;
        }

        /// <summary>
        /// Selection closes the popup and reports the chosen entry.
        /// </summary>
        private async void ItemList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            // e.SelectedItem is null when the selection is cleared, and the as cast passes that
            // null on to the action.
            _action(e.SelectedItem as ItemModel);
        }
    }
}
