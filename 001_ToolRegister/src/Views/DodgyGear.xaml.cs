/*
 * Page that asks its view model to load more images as the collection view scrolls near the end of
 * the list, but not while a search is active; scroll errors are silently ignored.
 */
using FFImageLoading.Forms;
using System;
using ToolRegister.ServiceConfiguration;
using ToolRegister.ViewModels;
using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class DodgyGear : ContentPage
    {
        WebServiceManager webServiceManager;
        public DodgyGear()
        {
            try
            {
                InitializeComponent();
                webServiceManager = new WebServiceManager();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        protected override void OnAppearing()
        {
        }

        async void OnCollectionViewScrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            try
            {
                // A binding context that is not a DodgyGearViewModel throws here, and the empty
                // catch swallows it.
                if ((!(BindingContext as DodgyGearViewModel).IsSearch))
                {
                    int totalItems = (BindingContext as DodgyGearViewModel).ImageList.Count;
                    // Only an exact match fires; with 20 items, LoadMore runs when index 16 is the
                    // last visible.
                    if (e.LastVisibleItemIndex == (totalItems - 4))
                    {
                        (BindingContext as DodgyGearViewModel).LoadMore();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
