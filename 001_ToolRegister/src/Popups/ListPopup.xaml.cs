/*
 * Shows a popup with a heading and a list of keyword items bound to the caller's collection.
 * Selecting an item closes the popup and hands that item to the callback given at construction.
 */
using System;
using System.Collections.ObjectModel;
using ToolRegister.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        Action<KeywordModel> _action;
        public ListPopup(string _Heading,ObservableCollection<KeywordModel> observableCollection, Action<KeywordModel> action)
        {
            InitializeComponent ();
            Heading.Text = _Heading;
            ItemList.ItemsSource = observableCollection;
            _action = action;
        }

        private void ItemList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            KeywordModel item = e.SelectedItem as KeywordModel;
            // PopAsync is not awaited, so the callback below runs before the popup has finished
            // closing.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            _action.Invoke(item);
        }
    }
}
