/*
 * Filters a country list as the user types in a search bar, and rewrites name and address entries
 * in title case when they lose focus. The view model is read from BindingContext in OnAppearing,
 * so every handler that uses Model expects that to have run with a SubscriptionPageViewModel
 * context.
 */
using System;
using Xamarin.Forms;
using ToolRegister.ViewModels;
using ToolRegister.Model;
using System.Globalization;

namespace ToolRegister.Views
{
    public partial class SubscriptionPage : ContentPage
    {
        public bool email { get; set; }
        public SubscriptionPageViewModel Model { get; private set; }

        public SubscriptionPage()
        {
            InitializeComponent();
            countryCollection.ItemTemplate = CreateCountryItemTemplate();
        }

        protected override void OnAppearing()
        {
            Model = BindingContext as SubscriptionPageViewModel;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs args)
        {
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                // An empty search restores the full list.
                Model.CountryList = Model.MainCountryList;
                return;
            }
            // Case-insensitive substring match, so "ger" keeps both "Germany" and "Nigeria".
            Model.CountryList = Model.MainCountryList.FindAll(x => x.Text.ToLower().Contains(e.NewTextValue.ToLower()));

        }


        private void FirstName_Unfocused(object sender, FocusEventArgs e)
        {
            Model.FirstName = FirstLetterToUpper(Model.FirstName);
        }

        private void LastName_Unfocused(object sender, FocusEventArgs e)
        {
            Model.LastName = FirstLetterToUpper(Model.LastName);
        }

        private void Address_Unfocused(object sender, FocusEventArgs e)
        {
            Model.Address = FirstLetterToUpper(Model.Address);
        }
        public string FirstLetterToUpper(string str)
        {
            if (str == null)
                return null;

            // Lowercasing first matters because ToTitleCase leaves all-caps words unchanged; "jOHN
            // smith" becomes "John Smith".
            if (str.Length > 1)
                return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(str.ToLower());

            // A single character or an empty string is just uppercased.
            return str.ToUpper();
        }
    }
}
