/*
 * Code-behind for a page with inbox and sent message lists, where the bound MessagesViewModel does
 * the data work. Pull-to-refresh, scrolling near a list's end and item taps are each forwarded to
 * view-model methods. Each time the page appears, a message id saved in preferences is fetched
 * from the web service, opened through the same path as an inbox tap, and then cleared.
 */
using System;
using Xamarin.Forms;
using ToolRegister.ViewModels;
using FFImageLoading.Forms;
using ToolRegister.Model;
using ToolRegister.ServiceConfiguration;
using Xamarin.Essentials;
using Acr.UserDialogs;
using System.Threading.Tasks;
using Prism.Navigation;

namespace ToolRegister.Views
{
    public partial class Messages : ContentPage
    {
        WebServiceManager webServiceManager;
        /// <summary>
        /// Set to 1 in OnAppearing when a saved message id is opened; being static, the value is
        /// shared by every instance of the page.
        /// </summary>
        public static int push;

        public Messages()
        {
            try
            {
                InitializeComponent();

                // On iOS the two tab buttons get fixed widths.
                if (Device.RuntimePlatform == "iOS")
                {
                    btninbox.WidthRequest = 70;
                    btnsent.WidthRequest = 80;
                }

                webServiceManager = new ServiceConfiguration.WebServiceManager();

                inbox.RefreshCommand = new Command(async () => {
                await Task.Delay(100);
                (BindingContext as MessagesViewModel).Calldata();
                    // The flag has to be reset here, or the list keeps showing its refresh
                    // spinner.
                    inbox.IsRefreshing = false;
                });

                sent.RefreshCommand = new Command(async () => {
                    await Task.Delay(100);
                    (BindingContext as MessagesViewModel).Outboxrefresh();
                    sent.IsRefreshing = false;
                });
            }
            catch(Exception ex)
            {

            }
        }
    

        private void Inbox_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = (BindingContext as MessagesViewModel).InboxListData;

            // Paging starts when the second-to-last item appears: with 20 items loaded, index 18
            // calls InboxLoadMore.
            if (e.ItemIndex == items.Count - 2)
            {
                (BindingContext as MessagesViewModel).InboxLoadMore();
            }
        }

        private void Sent_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = (BindingContext as MessagesViewModel).SentListData;

            // Same second-to-last-item paging rule as the inbox.
            if (e.ItemIndex == items.Count - 2)
            {
                (BindingContext as MessagesViewModel).OutboxLoadMore();
            }
        }


        private async void Inbox_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            await (BindingContext as MessagesViewModel).ExecuteItemTappedInbox(e.Item as InMailModel);
        }

        private void Sent_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (BindingContext as MessagesViewModel).ItemTappedSent.Execute();
        }

        protected async override void OnAppearing()
        {
            UserDialogs.Instance.ShowLoading();
            try
            {
                string mail_id = Preferences.Get("MailID", "");


                // An empty value, which is also the default when the key is absent, means there is
                // no message to open.
                if (!string.IsNullOrEmpty(mail_id))
                {
                    push = 1;
                    // A non-numeric id makes int.Parse throw, and the catch below absorbs it.
                    WebServiceResult<InMailModel> InmaillData = await webServiceManager.GetMessageDetailsApi(int.Parse(mail_id));

                    await (BindingContext as MessagesViewModel).ExecuteItemTappedInbox(InmaillData.Data);

                    // Clearing the id stops the message from reopening on the next appearance; if
                    // an earlier step throws, it stays set.
                    Preferences.Set("MailID", "");
                }

            }
            catch (Exception ex)
            {

            }
            // Placed after the try/catch so the loading overlay is hidden even when the fetch
            // fails.
            UserDialogs.Instance.HideLoading();
        }

        private void CachedImage_DownloadStarted(object sender, CachedImageEvents.DownloadStartedEventArgs e)
        {

        }

        private void CachedImage_DownloadProgress(object sender, CachedImageEvents.DownloadProgressEventArgs e)
        {
        }
    }
}
