/*
 * Drives a subscription-package page: it lists packages from the app's API, lets the user buy one
 * through the platform store, and then shows the purchase result. OnNavigatedTo reads an optional
 * payment model, loads the packages, marks which can be bought, and overlays the store's localized
 * prices and product ids. A purchase runs in a fixed order: a pre-payment API call, then store
 * connect, purchase and consume, then a post-payment API call whose reply fills the result
 * properties and shows the content view. The purchase path depends on OnNavigatedTo having set
 * each package's PackageNameID and PackagePrice. A loading dialog is shown at the start of each
 * async flow and hidden on every exit path.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.InAppBilling;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ToolRegister.Helpers;
using ToolRegister.Model;
using ToolRegister.ServiceConfiguration;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace ToolRegister.ViewModels
{
    public class PaymentPageViewModel : ViewModelBase
    {
        private IPageDialogService _pageDialogService;
        /// <summary>
        /// Creates PaymentList empty so the page has a collection to bind to before the packages
        /// arrive.
        /// </summary>
        public PaymentPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService) : base(navigationService, pageDialogService, dialogService)
        {
            Title = ToolRegister.Resources.AppResources.SubscriptionPackages;
            _pageDialogService = pageDialogService;
            loginService = new LoginService();
            PaymentList = new ObservableCollection<ToolPackage>();
        }

        #region Properties
        /// <summary>
        /// True while the purchase result is shown; a successful post-payment sets it, and Done
        /// clears it.
        /// </summary>
        private bool isContentView;
        public bool IsContentView
        {
            get { return isContentView; }
            set { SetProperty(ref isContentView, value); }
        }

        private bool is3MonthComleted;
        public bool Is3MonthComleted
        {
            get { return is3MonthComleted; }
            set { SetProperty(ref is3MonthComleted, value); }
        }

        private string monthComletedDate;
        public string MonthComletedDate
        {
            get { return monthComletedDate; }
            set { SetProperty(ref monthComletedDate, value); }
        }

        private string priceDiffrenceText;
        public string PriceDiffrenceText
        {
            get { return priceDiffrenceText; }
            set { SetProperty(ref priceDiffrenceText, value); }
        }

        private string paidAmount;
        public string PaidAmount
        {
            get { return paidAmount; }
            set { SetProperty(ref paidAmount, value); }
        }

        private string strSubscriptionUpto;
        public string StrSubscriptionUpto
        {
            get { return strSubscriptionUpto; }
            set { SetProperty(ref strSubscriptionUpto, value); }
        }
        private int? toolCanBeAdded;
        public int? ToolCanBeAdded
        {
            get { return toolCanBeAdded; }
            set { SetProperty(ref toolCanBeAdded, value); }
        }

        private string packageName;
        public string PackageName
        {
            get { return packageName; }
            set { SetProperty(ref packageName, value); }
        }

        private ObservableCollection<ToolPackage> _PaymentList;
        public ObservableCollection<ToolPackage> PaymentList
        {
            get { return _PaymentList; }
            set { SetProperty(ref _PaymentList, value); }
        }
        /// <summary>
        /// Highest package id the user may buy, taken from the navigation parameter; it stays null
        /// when navigation passed no parameters.
        /// </summary>
        public int? PackageId { get; set; }

        public ObservableCollection<string> PriceList { get; set; }
        #endregion

        #region Injection
        private ToolRegister.ServiceConfiguration.LoginService loginService;
        #endregion

        #region Command

        /// <summary>
		/// The <see cref="PayPal" /> command.
		/// </summary>
		private DelegateCommand<ToolPackage> _PayPalCommand;

        /// <summary>
        /// Gets the PayPal command.
        /// </summary>
        /// <value>The PayPal command.</value>
        public DelegateCommand<ToolPackage> PayPalCommand => _PayPalCommand ?? (_PayPalCommand = new DelegateCommand<ToolPackage>(ExecutePayPalCommand));

        private decimal amount;
        /// <summary>
        /// Each await depends on the previous step's success, so a failure at any step stops the
        /// flow before the store is charged or the server is told. An exception raised inside the
        /// store branch is only written to the console, and the user sees no alert.
        /// </summary>
        private async void ExecutePayPalCommand(ToolPackage toolPackage)
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();

            try
            {
                // The pre-payment call sends the store-localized price string and the fixed
                // currency "GBP"; only PaymentMethod depends on the platform.
                var prePaymentModel = new PaymentModel
                {
                    PaymentMethod = "Google",
                    Currency = "GBP",
                    UserName = Settings.UserName,
                    PackageID = toolPackage.ToolAppPackageID
                };

                if (Device.RuntimePlatform == Device.iOS)
                {
                    prePaymentModel.PaymentMethod = "Apple";
                    prePaymentModel.Amount = toolPackage.PackagePrice;
                }
                else
                {
                    prePaymentModel.PaymentMethod = "Google";
                    prePaymentModel.Amount = toolPackage.PackagePrice;
                }
                var prePaymentCall = await ApiCall.PrePaymentApi(prePaymentModel);
                // Error codes other than Success and AccessToken fall through with no message; the
                // loading dialog is then just hidden at the end.
                if (prePaymentCall.ErrorCode == ErrorCode.Success)
                {
                    try
                    {
                        CrossInAppBilling.Current.InTestingMode = false;
                        var productID = toolPackage.PackageNameID;
                        // If the billing connection fails, the return still runs the finally block
                        // below, which disconnects and hides the dialog.
                        var connected = await CrossInAppBilling.Current.ConnectAsync(true);
                        if (!connected)
                        {
                            //we are offline or cant connect, don't try to purchase
                            await UserDialogs.Instance.AlertAsync(Resources.AppResources.Somethingwentwrong, Resources.AppResources.Alert, Resources.AppResources.OK);
                            return;
                        }

                        // Uses the product id that OnNavigatedTo copied onto the package; if that
                        // never ran, productID is null.
                        var purchase = await CrossInAppBilling.Current.PurchaseAsync(productID, ItemType.InAppPurchase, null, null);

                        //possibility that a null came through.
                        if (purchase == null)
                        {
                            //did not purchase
                            await UserDialogs.Instance.AlertAsync(Resources.AppResources.Somethingwentwrong, Resources.AppResources.Alert, Resources.AppResources.OK);
                            return;
                        }
                        else
                        {
                            // Consumes the purchase with its transaction id; only a true result
                            // leads to the server being told of the payment.
                            var consumedItem = await CrossInAppBilling.Current.ConsumePurchaseAsync(productID, purchase.TransactionIdentifier);
                            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                            if (consumedItem)
                            {
                                Acr.UserDialogs.UserDialogs.Instance.ShowLoading(ToolRegister.Resources.AppResources.Checkingyourcredentials);
                                await Task.Delay(100);
                                var postPayment = new PaymentModel
                                {
                                    PaymentMethod = "Google",
                                    Amount = toolPackage.PackagePrice,
                                    Currency = toolPackage.PackagePrice.Substring(0, 1),
                                    State = purchase.State.ToString(),
                                    CreateTime = purchase.TransactionDateUtc.ToString(),
                                    UserName = Settings.UserName,
                                    Id = purchase.Id,
                                    Intent = purchase.PurchaseToken,
                                    PackageID = toolPackage.ToolAppPackageID
                                };


                                if (Device.RuntimePlatform == Device.iOS)
                                {
                                    postPayment.PaymentMethod = "Apple";
                                }

                                var postPaymentCall = await ApiCall.PostPaymentApi(postPayment);
                                if (postPaymentCall.ErrorCode == ErrorCode.Success)
                                {
                                    // Stores the new tool allowance in device preferences under
                                    // "TotalTools", so it persists after the page closes.
                                    Preferences.Set("TotalTools", postPaymentCall.Data.ToolCanBeAdded);

                                    IsContentView = true;
                                    // Both platform ids of the commercial product,
                                    // "commercialtool" and "commercialnew", map to "Commercial";
                                    // any other name, the tradesman ids included, maps to
                                    // "Tradesperson". A null name throws and ends in the catch.
                                    if (postPaymentCall.Data.PackageName.ToLower() == "commercialtool" || postPaymentCall.Data.PackageName.ToLower() == "commercialnew")
                                    {
                                        PackageName = "Commercial";
                                    }
                                    else
                                    {
                                        PackageName = "Tradesperson";
                                    }

                                    StrSubscriptionUpto = postPaymentCall.Data.strSubscriptionUpto;
                                    ToolCanBeAdded = postPaymentCall.Data.ToolCanBeAdded;
                                    PaidAmount = postPaymentCall.Data.PaidAmount;
                                }
                                else
                                {
                                    // Hides the checking dialog before the alert, so the alert is
                                    // not covered by the loading overlay.
                                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                                    await UserDialogs.Instance.AlertAsync(postPaymentCall.ErrorMessage, ToolRegister.Resources.AppResources.Alert, ToolRegister.Resources.AppResources.OK);
                                }
                            }
                            else
                            {
                                await UserDialogs.Instance.AlertAsync(Resources.AppResources.Somethingwentwrong, Resources.AppResources.Alert, Resources.AppResources.OK);
                                return;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    finally
                    {
                        // Runs after every return and exception in the store branch, so the
                        // billing connection is always closed there.
                        await CrossInAppBilling.Current.DisconnectAsync();
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    }

                }
                else if (prePaymentCall.ErrorCode == ErrorCode.AccessToken)
                {
                    await UserDialogs.Instance.AlertAsync(prePaymentCall.ErrorMessage, ToolRegister.Resources.AppResources.Alert, ToolRegister.Resources.AppResources.OK);
                    // An access-token failure sends the user to an absolute MainPage URI, which in
                    // Prism replaces the whole navigation stack.
                    await PageNavigation.NavigateAsync("/MainPage");
                }


            }
            catch (Exception)
            {

            }
            // The store branch's finally closes the loading dialog on its early returns; this line
            // closes it on the other paths, even after an exception.
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        /// <summary>
		/// The <see cref="Done" /> command.
		/// </summary>
		private DelegateCommand _DoneCommand;

        /// <summary>
        /// Gets the Done command.
        /// </summary>
        /// <value>The Done command.</value>
        public DelegateCommand DoneCommand => _DoneCommand ?? (_DoneCommand = new DelegateCommand(ExecuteDoneCommand));

        /// <summary>
        /// Hides the result view first, so it does not show if the page is reached again, then
        /// resets the stack to the home page.
        /// </summary>
        private async void ExecuteDoneCommand()
        {
            IsContentView = false;
            await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/HomePage");
        }


        #endregion
        /// <summary>
        /// Holds the payment model passed in by the last navigation.
        /// </summary>
        private PaymentModel paymentModel;

        /// <summary>
        /// Any exception, such as a date string that cannot be parsed or a failed store query,
        /// lands in the catch, which only hides the dialog and leaves PaymentList unchanged.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                UserDialogs.Instance.ShowLoading();
                if (parameters.Count > 0)
                {
                    paymentModel = parameters["paymentModel"] as PaymentModel;

                    // A missing or non-PaymentModel parameter leaves paymentModel null and sets
                    // PackageId to 0.
                    PackageId = paymentModel?.PackageID ?? 0;

                    if (paymentModel?.Is3MonthCompleted == true)
                    {
                        // Counts whole days until the three-month date; the cast truncates, so 2.7
                        // days ahead becomes 2 and the text reads "2", a space, the days word and
                        // a period.
                        var dateTimeVariable = Convert.ToDateTime(paymentModel?.str3MonthCompletedDate);
                        System.TimeSpan diff1 = dateTimeVariable.Subtract(DateTime.Now);
                        var days = (int)diff1.TotalDays;
                        string dateInDays = days == 1 ? "1 " + ToolRegister.Resources.AppResources.days + "." : days.ToString() + " " + ToolRegister.Resources.AppResources.days + ".";

                        Is3MonthComleted = paymentModel?.Is3MonthCompleted == true;
                        PriceDiffrenceText = ToolRegister.Resources.AppResources.first3months + " " + dateInDays;
                    }
                }

                var apiResult = await ApiCall.ToolUserPackage();
                if (apiResult.IsSuccess)
                {
                    // for enabling and diabling paynow buttons

                    if (PackageId != 0)
                    {
                        foreach (var item in apiResult.Data)
                        {
                            // Marks each package whose id is at most PackageId; for example, with
                            // PackageId 2, packages 1 and 2 are marked and package 3 is not.
                            if (item.ToolAppPackageID <= PackageId)
                            {
                                item.IsVisible = true;
                            }
                        }
                    }

                    // for price from playstore
                    PriceList = new ObservableCollection<string>();

                    string[] productIds;
                    // The store uses different product ids on each platform; the array order must
                    // match the order of the packages the API returns.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        productIds = new[] { "tradesmantool", "commercialtool" };
                    }
                    else
                    {
                        productIds = new[] { "tradesmannew", "commercialnew" };
                    }

                    var connected = await CrossInAppBilling.Current.ConnectAsync(true);
                    var productPriceItems = await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.InAppPurchase, productIds);
                    // Pairs by index, so the i-th API package gets the price and id of the i-th
                    // product id. A product the store does not return leaves that package's price
                    // as the API sent it.
                    foreach (var productPrice in productPriceItems)
                    {
                        for (int i = 0; i < productIds.Length; i++)
                        {
                            if (productIds[i] == productPrice.ProductId)
                            {
                                apiResult.Data[i].PackagePrice = productPrice.LocalizedPrice;
                                apiResult.Data[i].PackageNameID = productIds[i];
                            }
                        }
                    }
                    // PaymentList is replaced, not filled, so bindings get one change notification
                    // for the whole new list.
                    PaymentList = apiResult.Data;
                }
                // Also runs when the API call fails, and PaymentList then keeps its previous
                // contents.
                UserDialogs.Instance.HideLoading();
                apiResult = null;
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
            }
        }


    }
}
