/*
 * Loads the page's XAML, copies named elements into fields, and builds the template for each row
 * of the country list. Each row is a label over a thin rule; tapping the label sends the row's
 * item to a command on the list's binding context. The template reads countryCollection, so the
 * lookups must run first.
 */
using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class SubscriptionPage : ContentPage
    {
        private void __InitComponentRuntime ()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(SubscriptionPage));
            // These lookups must follow LoadFromXaml, because the named elements exist only once
            // it has run.
            submitButton = this.FindByName<global::Xamarin.Forms.Label> ("submitButton");
            pinLabel = this.FindByName<global::Xamarin.Forms.Label> ("pinLabel");
            helpLabel = this.FindByName<global::Xamarin.Forms.Label> ("helpLabel");
            countryCollection = this.FindByName<global::Xamarin.Forms.CollectionView> ("countryCollection");
        }

        private DataTemplate CreateCountryItemTemplate ()
        {
            return new DataTemplate (() =>
            {
                var countryLabel = new Label
                {
                    HeightRequest = 25,
                    WidthRequest = 20,
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness (0, 20, 0, 0),
                    FontSize = 18,
                    TextColor = Color.Black
                };
                // Binds the label to the item's Text member.
                countryLabel.SetBinding (Label.TextProperty, "Text", BindingMode.TwoWay);

                var countryTap = new TapGestureRecognizer ();
                // Each row's own context is its item, so the command is reached through the
                // collection's BindingContext.
                countryTap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.CountryCommand", source: countryCollection));
                // The path "." passes the whole item as the parameter.
                countryTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, ".");
                countryLabel.GestureRecognizers.Add (countryTap);

                var separator = new BoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 1,
                    Color = Color.Black
                };

                var itemLayout = new StackLayout
                {
                    Margin = new Thickness (2)
                };
                itemLayout.Children.Add (countryLabel);
                itemLayout.Children.Add (separator);

                return new ContentView
                {
                    Content = itemLayout
                };
            });
        }
    }
}
