/*
 * Shows a searchable popup list of the items the caller passes in. Picking an item closes the
 * popup and hands that item to the caller's callback. The button closes the popup without calling
 * it. Search text filters the list by case-insensitive substring.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using ToolRegister.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountryListPopup : PopupPage
    {
        Action<KeywordModel> _action;
        /// <summary>
        /// Holds the full item set, so each search filters every item rather than the subset
        /// currently shown.
        /// </summary>
        readonly List<KeywordModel> list;
        public CountryListPopup(List<KeywordModel> observableCollection, Action<KeywordModel> action)
        {
            InitializeComponent();
            ItemList.ItemsSource = observableCollection;
            _action = action;
            list = observableCollection;
        }



        void ItemList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var data = (e.SelectedItem as KeywordModel);
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            // The callback runs right after the close request, without waiting for the popup to
            // finish closing.
            _action.Invoke(data);
        }
        private void Button_Clicked(object sender, EventArgs e)
        {
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // For example, "fr" matches "France"; an empty search matches every item.
            this.ItemList.ItemsSource = list.Where(x => x.Text.ToLower().Contains(e.NewTextValue.ToLower()));
        }
    }
}
