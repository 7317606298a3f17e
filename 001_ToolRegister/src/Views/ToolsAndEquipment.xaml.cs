/*
 * Code-behind for a page that lists tools with checkboxes. It tracks the ticked tools in
 * SelectedItem, keyed by Deviceasset_idx, and passes each change to the view model through
 * ReportList. A 40-high button row is shown only while the static counter check is above zero.
 * Because check is static, every instance of this page shares it. OnAppearing clears the selection
 * and hides the row, then calls PushToMessage under a loading dialog when a "MailID" preference is
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Acr.UserDialogs;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism;
using Prism.Navigation;
using ToolRegister.Model;
using ToolRegister.ServiceConfiguration;
using ToolRegister.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class ToolsAndEquipment : ContentPage
    {
        WebServiceManager webServiceManager;
        public ObservableCollection<ToolsModel> SelectedItem;
        public static int check { get; set; }

        public ToolsAndEquipment()
        {
            try
            {
                // check is static, so building a new page also resets the count that any other
                // instance of the page reads.
                check = 0;
                InitializeComponent();
                // The button row starts collapsed, and a height of zero keeps it hidden until a
                // checkbox is ticked.
                rowheight.Height = 0;
                webServiceManager = new WebServiceManager();
                SelectedItem = new ObservableCollection<ToolsModel>();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        protected INavigationService NavigationService { get; private set; }

        protected async override void OnAppearing()
        {
            // The list is reloaded on each return with nothing ticked, so the selection, its count
            // and the button row start again from nothing along with check.
            check = 0;
            SelectedItem.Clear();
            (BindingContext as ToolsAndEquipmentViewModel).CheckboxItem = 0;
            rowheight.Height = 0;
            (BindingContext as ToolsAndEquipmentViewModel).IsButtonStacklayout = false;
            base.OnAppearing();
            UserDialogs.Instance.ShowLoading();
            try
            {
                // The preference defaults to an empty string, so PushToMessage runs only when a
                // MailID has been saved.
                if (!string.IsNullOrEmpty(Preferences.Get("MailID", "")))
                {
                    (BindingContext as ToolsAndEquipmentViewModel).PushToMessage();
                }
                
            }
            catch (Exception)
            {

                throw;
            }
            UserDialogs.Instance.HideLoading();



        }

        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var c = (sender as CheckBox);
            var res = c.BindingContext as ToolsModel;
            if (res != null)
            {
                if (c.IsChecked)
                {
                    // An item already in SelectedItem with the same Deviceasset_idx is ignored, so
                    // check counts distinct tools rather than events.
                    if (SelectedItem.Where(a => a.Deviceasset_idx == res.Deviceasset_idx).FirstOrDefault() == null)
                    {

                        SelectedItem.Add(res);
                        (BindingContext as ToolsAndEquipmentViewModel).ReportList(SelectedItem, true);
                        check++;
                    }
                }
                else
                {
                    // The lookup is by Deviceasset_idx, not by reference, so another ToolsModel
                    // instance with the same index still removes the stored entry.
                    var unSelectedItem = SelectedItem.Where(a => a.Deviceasset_idx == res.Deviceasset_idx).FirstOrDefault();
                    if (unSelectedItem != null)
                    {
                        SelectedItem.Remove(unSelectedItem);
                        (BindingContext as ToolsAndEquipmentViewModel).ReportList(SelectedItem, false);
                        // Unticking an item that was never counted cannot push check below zero.
                        if (check > 0)
                        {
                            check--;
                        }
                    }
                }
                // For example, ticking two tools raises check to 2 and shows the row at height 40.
                // Unticking one leaves check at 1, so the row stays. Unticking the second brings
                // check to 0 and collapses the row.
                if (check == 0)
                {
                    rowheight.Height = 0;
                    (BindingContext as ToolsAndEquipmentViewModel).IsButtonStacklayout = false;
                }
                else
                {
                    rowheight.Height = 40;
                    (BindingContext as ToolsAndEquipmentViewModel).IsButtonStacklayout = true;
                }
            }
        }
    }
}
