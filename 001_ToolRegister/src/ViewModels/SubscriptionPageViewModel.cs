/*
 * Backs an account page that shows the user's purchased package and profile, and lets the user
 * edit and save the profile, pick a country, change password, renew the subscription or delete the
 * account. OnNavigatedTo loads the package first and then the profile, and it stores the package
 * in paymentModel, which UpdateSubscription later passes to the payment page. Five view/edit flags
 * (PreEdit, PostEdit, EditButton, SaveButton, CancelButton) are switched together by the edit,
 * save and cancel paths. Validation depends on the PinCode and Email getters, which refresh their
 * error flags and messages each time they are read. The constructor starts the country list load
 * without awaiting it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Services;
using ToolRegister.Helpers;
using ToolRegister.Model;
using ToolRegister.Popups;
using ToolRegister.Resources;
using ToolRegister.ServiceConfiguration;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ToolRegister.ViewModels
{
    public class SubscriptionPageViewModel : ViewModelBase
    {
        #region public Member

        /// <summary>
        /// Holds only an opening parenthesis, with or without a trailing space, as chosen in
        /// OnNavigatedTo.
        /// </summary>
        private string currencySign;
        public string CurrencySign
        {
            get => currencySign;
            set => SetProperty(ref currencySign, value);
        }

        /// <summary>
        /// Built in the constructor as version plus "." plus build, so version "1.2" with build
        /// "34" gives "1.2.34".
        /// </summary>
        private string appVersion;
        public string AppVersion
        {
            get => appVersion;
            set => SetProperty(ref appVersion, value);
        }
        private bool saveButton;
        public bool SaveButton
        {
            get => saveButton;
            set => SetProperty(ref saveButton, value);
        }
        private bool _isPackageVisible;
        public bool IsPackageVisible
        {
            get => _isPackageVisible;
            set => SetProperty(ref _isPackageVisible, value);
        }

        /// <summary>
        /// PreEdit and PostEdit are opposite read-only and edit-mode flags, switched together with
        /// the three button-visibility flags.
        /// </summary>
        private bool preEdit;
        public bool PreEdit
        {
            get => preEdit;
            set => SetProperty(ref preEdit, value);
        }
        private bool cancelButton;
        public bool CancelButton
        {
            get => cancelButton;
            set => SetProperty(ref cancelButton, value);
        }
        private bool postEdit;
        public bool PostEdit
        {
            get => postEdit;
            set => SetProperty(ref postEdit, value);
        }
        private bool editButton;
        public bool EditButton
        {
            get => editButton;
            set => SetProperty(ref editButton, value);
        }
        private int countryId;
        public int CountryId
        {
            get => countryId;
            set => SetProperty(ref countryId, value);
        }
        /// <summary>
        /// This getter and the other ToTitleCase getters return a capitalized view, while the
        /// backing field keeps the raw text.
        /// </summary>
        private string watchOrganizer;
        public string WatchOrganizer
        {
            get => ToTitleCase(watchOrganizer);
            set => SetProperty(ref watchOrganizer, value);
        }

        private string firstName;
        public string FirstName
        {
            get => ToTitleCase(firstName);
            set => SetProperty(ref firstName, value);
        }
        private string lastName;
        public string LastName
        {
            get => ToTitleCase(lastName);
            set => SetProperty(ref lastName, value);
        }
        /// <summary>
        /// True means the postcode is invalid; only the PinCode getter sets it.
        /// </summary>
        private bool _IsPinCode;
        public bool IsPinCode
        {
            get => _IsPinCode;
            set => SetProperty(ref _IsPinCode, value);
        }
        private string _PinCodeMessage;
        public string PinCodeMessage
        {
            get => _PinCodeMessage;
            set => SetProperty(ref _PinCodeMessage, value);
        }
        private string pinCode;
        public string PinCode
        {
            get
            {
                // The checks run on every read, including binding reads and validation(), so the
                // flag follows the latest text. A null value skips them and leaves the flag and
                // message as they were.
                if (pinCode != null)
                {
                    // Blank or whitespace-only text counts as missing: it clears the invalid flag
                    // but still sets the "enter postcode" message.
                    if (string.IsNullOrWhiteSpace(pinCode) || string.IsNullOrEmpty(pinCode))
                    {
                        IsPinCode = false;
                        PinCodeMessage = AppResources.PleaseEnterPostCode;
                    }
                    else
                    {
                        // Allows only ASCII letters, digits, spaces and apostrophes, so "AB1 2CD"
                        // passes and "12-34" raises the flag.
                        if (Regex.IsMatch(pinCode, "^[' '0-9a-zA-Z]+$"))
                        {
                            IsPinCode = false;
                        }
                        else
                        {
                            IsPinCode = true;
                            PinCodeMessage = AppResources.PleaseEnterValidPostCode;
                        }
                    }
                }
                return pinCode;
            }
            set => SetProperty(ref pinCode, value);
        }

        private string name;
        public string Name
        {
            get => ToTitleCase(name);
            set => SetProperty(ref name, value);
        }

        private string _Email;
        public string Email
        {
            get
            {
                // Works like the PinCode getter: each read re-checks the address and updates
                // IsEmail and EmailMessage, and null skips the checks.
                if (_Email != null)
                {
                    if (string.IsNullOrWhiteSpace(_Email) || string.IsNullOrEmpty(_Email))
                    {
                        IsEmail = false;
                        EmailMessage = AppResources.entervalidemail;
                    }
                    else
                    {
                        if (Regex.IsMatch(_Email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase))
                        {
                            IsEmail = false;
                        }
                        else
                        {
                            IsEmail = true;
                            EmailMessage = AppResources.entervalidemail;
                        }
                    }
                }
                return _Email;
            }
            set { SetProperty(ref _Email, value); }
        }
        /// <summary>
        /// True means the current email text failed the pattern.
        /// </summary>
        private bool _IsEmail;
        public bool IsEmail
        {
            get => _IsEmail;
            set => SetProperty(ref _IsEmail, value);
        }
        private string _EmailMessage;
        public string EmailMessage
        {
            get => _EmailMessage;
            set => SetProperty(ref _EmailMessage, value);
        }
        private string address;
        public string Address
        {
            get => ToTitleCase(address);
            set => SetProperty(ref address, value);
        }
        private string phone;
        public string Phone
        {
            get => phone;
            set => SetProperty(ref phone, value);
        }
        private string username;
        public string Username
        {
            get => username;
            set => SetProperty(ref username, value);
        }
        public int? PackageId { get; set; } = 0;
        private string currentPlan;
        public string CurrentPlan
        {
            get => currentPlan;
            set => SetProperty(ref currentPlan, value);
        }
        private string paidAmount;
        public string PaidAmount
        {
            get => paidAmount;
            set => SetProperty(ref paidAmount, value);
        }
        private int? totalTools;
        public int? TotalTools
        {
            get => totalTools;
            set => SetProperty(ref totalTools, value);
        }
        private string startDate;
        public string StartDate
        {
            get => startDate;
            set => SetProperty(ref startDate, value);
        }
        private string expiryDate;
        public string ExpiryDate
        {
            get => expiryDate;
            set => SetProperty(ref expiryDate, value);
        }
        #endregion

        #region Constructor  
        /// <summary>
        /// Starts in read-only mode and begins the country keyword load.
        /// </summary>
        public SubscriptionPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
            : base(navigationService, pageDialogService, dialogService)
        {
            _pageDialogService = pageDialogService;
            AppVersion = AppInfo.VersionString + "." + AppInfo.BuildString;
            Title = AppResources.MyAccount;

            PreEdit = true;
            CancelButton = false;
            SaveButton = false;
            EditButton = true;

            CountryList = new List<KeywordModel>();
            MaincountryList = new List<KeywordModel>();

            // KeyWordData is async void, so the constructor returns before the country list
            // arrives, and the loader it shows can outlive construction.
            KeyWordData();
            IsPackageVisible = false;
        }
        #endregion

        #region public Command

        private IPageDialogService _pageDialogService = null;
        private DelegateCommand _ChangePasswordCommand;
        public DelegateCommand ChangePasswordCommand =>
            _ChangePasswordCommand ?? (_ChangePasswordCommand = new DelegateCommand(async () =>
            {
                // Relative navigation, so the password page is pushed onto the current stack.
                await PageNavigation.NavigateAsync("ConfirmPasswordPage");
            }));

        private DelegateCommand _EditCommand;
        /// <summary>
        /// Switches the form into edit mode, showing Save and Cancel and hiding Edit.
        /// </summary>
        public DelegateCommand EditCommand => _EditCommand ?? (_EditCommand = new DelegateCommand(ExecuteEditCommand));
        private void ExecuteEditCommand()
        {
            PreEdit = false;
            PostEdit = true;
            CancelButton = true;
            SaveButton = true;
            EditButton = false;
        }

        private DelegateCommand _SaveCommand;
        public DelegateCommand SaveCommand => _SaveCommand ?? (_SaveCommand = new DelegateCommand(ExecuteSaveCommand));

        /// <summary>
        /// Unlike the cached commands, this getter builds a new DelegateCommand on every read. The
        /// delete routine is handed to the confirm popup as its callback.
        /// </summary>
        public DelegateCommand DeleteAccount => new DelegateCommand(async () =>
        {
            await PopupNavigation.Instance.PushAsync(new ConfirmPopup("Account Delete", "Do you want to delete this account?", async () =>
            {
                try
                {
                    UserDialogs.Instance.ShowLoading();
                    // The user id comes from the "UserID" preference and defaults to 0 when the
                    // key is absent.
                    var result = await ApiCall.DeleteAccount(Preferences.Get("UserID", 0));
                    // An ErrorCode of 0 means success; any other code shows the server's message.
                    if (result.ErrorCode == 0)
                    {
                        await UserDialogs.Instance.AlertAsync("Your account is deleted successfully.", $"{AppResources.Success}", $"{AppResources.OK}", default);
                        // The leading slash makes Prism reset the navigation stack, so this page
                        // cannot be reached by going back.
                        await PageNavigation.NavigateAsync("/MainPage");
                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync(result.ErrorMessage, $"{AppResources.Error}", $"{AppResources.OK}", default);
                    }
                }
                finally
                {
                    // Hides the loader on every exit of the try block; exceptions are not caught
                    // here and still propagate.
                    UserDialogs.Instance.HideLoading();
                }

            }), true);
        });

        /// <summary>
        /// Returns every failed rule's message, each ending in a newline, and an empty string means
        /// the form is valid. For example, empty FirstName and Email give the firstname and email
        /// messages on two lines.
        /// </summary>
        public string validation()
        {
            string Response = string.Empty;


            if (string.IsNullOrEmpty(FirstName))
            {
                Response = Response + AppResources.enterfirstname + "\n";
            }
            if (string.IsNullOrEmpty(LastName))
            {
                Response = Response + AppResources.enterlastname + "\n";
            }
            // Reading Email runs its getter, which refreshes IsEmail and EmailMessage as a side
            // effect.
            if (string.IsNullOrEmpty(Email))
            {
                Response = Response + AppResources.enteremail + "\n";
            }
            if (!string.IsNullOrEmpty(Email) && !Regex.IsMatch(Email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase))
            {
                Response = Response + AppResources.entervalidemail + "\n";
            }
            // This read must come before the IsPinCode check, because the getter is what updates
            // IsPinCode for the current text. An empty postcode clears the flag, so it adds only
            // the "enter postcode" message; "12-34" sets it and adds the valid-pincode message.
            if (string.IsNullOrEmpty(PinCode))
            {
                Response = Response + AppResources.enterpostcode + "\n";
            }
            if (IsPinCode)
            {
                Response = Response + AppResources.Pleaseentervalidpincode + "\n";
            }
            return Response;
        }
        /// <summary>
        /// The loading indicator is hidden on every path, including validation never reaching
        /// ShowLoading. Any exception hides the loader and tells the user that something went
        /// wrong.
        /// </summary>
        private async void ExecuteSaveCommand()
        {
            try
            {
                var validate = validation();
                if (!string.IsNullOrEmpty(validate))
                {
                    await UserDialogs.Instance.AlertAsync(validate, $"{ AppResources.Error}", $"{ AppResources.OK}");
                    return;
                }
                // The loader is shown only after validation passes, so an invalid form never shows
                // it.
                UserDialogs.Instance.ShowLoading();
                // The model is filled from the property getters, so name, address and organizer
                // fields are sent with their first letter capitalized.
                var setupAccountModel = new SetUpAccountModel
                {
                    CountryName = CountryType,
                    CountryId = CountryId,
                    PostCode = PinCode,
                    FName = FirstName,
                    LName = LastName,
                    MobileNumber = Phone,
                    Email = Email,
                    Address = Address,
                    UserID = Settings.UserID,
                    WatchOrganizer = WatchOrganizer
                };

                WebServiceResult<SetUpAccountModel> toolSetupResult = await ApiCall.SaveToolUserInformationApi(setupAccountModel);
                if (toolSetupResult.IsSuccess)
                {
                    // On success the fields are replaced with the server's saved values. Email and
                    // Username are not refreshed from the reply.
                    WatchOrganizer = toolSetupResult.Data.WatchOrganizer;
                    FirstName = toolSetupResult.Data.FName;
                    LastName = toolSetupResult.Data.LName;

                    // The assignment chain stores the raw concatenation in Settings.FullName, not
                    // the Name getter's result, so FName "first" and LName "last" store "first
                    // last" while Name reads "First last".
                    Settings.FullName = Name = toolSetupResult.Data.FName + " " + toolSetupResult.Data.LName;
                    Phone = toolSetupResult.Data.MobileNumber;
                    Address = toolSetupResult.Data.Address;
                    PinCode = toolSetupResult.Data.PostCode;
                    CountryType = toolSetupResult.Data.CountryName;
                    // A profile with no country leaves CountryId at 0.
                    CountryId = toolSetupResult.Data.CountryId ?? 0;
                    // Returns the form to read-only mode only after a successful save.
                    PreEdit = true;
                    PostEdit = false;
                    CancelButton = false;
                    SaveButton = false;
                    EditButton = true;
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    // On failure the form stays in edit mode and keeps the user's input, so the
                    // user can correct it and save again.
                    await UserDialogs.Instance.AlertAsync(toolSetupResult.ErrorMessage, $"{ AppResources.Error}", $"{ AppResources.OK}");
                }
                UserDialogs.Instance.HideLoading();

            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync(AppResources.Somethingwentwrong, $"{ AppResources.Error}", $"{ AppResources.OK}");
            }
        }


        /// <summary>
        /// Passes paymentModel under the key "paymentModel"; it is null until OnNavigatedTo has had
        /// a successful package call.
        /// </summary>
        public DelegateCommand UpdateSubscription => _UpdateSubscription ?? (_UpdateSubscription = new DelegateCommand(ExecuteUpdateSubscription));
        private DelegateCommand _UpdateSubscription;
        private async void ExecuteUpdateSubscription()
        {
            await PageNavigation.NavigateAsync("PaymentPage", ("paymentModel", paymentModel));
        }

        private DelegateCommand _CancelCommand;
        public DelegateCommand CancelCommand
        {
            get { return _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancelCommand)); }
        }
        /// <summary>
        /// Discards local edits by reloading the profile from the server instead of restoring a
        /// saved copy.
        /// </summary>
        private async void ExecuteCancelCommand()
        {
            WebServiceResult<SetUpAccountModel> toolSetupResult = await ApiCall.ToolUserInformationApi();
            if (toolSetupResult.IsSuccess)
            {
               
               
                WatchOrganizer = toolSetupResult.Data.WatchOrganizer;
                FirstName = toolSetupResult.Data.FName;
                LastName = toolSetupResult.Data.LName;
                Name = toolSetupResult.Data.FName +" "+ toolSetupResult.Data.LName;
                Phone = toolSetupResult.Data.MobileNumber;
                Address = toolSetupResult.Data.Address;
                PinCode = toolSetupResult.Data.PostCode;
                Email = toolSetupResult.Data.Email;
                Username = toolSetupResult.Data.UserName;
                CountryType = toolSetupResult.Data.CountryName;
                CountryId = toolSetupResult.Data.CountryId ?? 0;
            }
            // The form returns to read-only mode even when the reload fails, and any typed values
            // stay on screen.
            PreEdit = true;
            PostEdit = false;
            CancelButton = false;
            SaveButton = false;
            EditButton = true;
        }

       

        private string countryType;
        public string CountryType
        {
            get => countryType;
            set => SetProperty(ref countryType, value);
        }





        /// <summary>
        /// Opens the country picker overlay; CountryCommand picks an entry and CloseClicked
        /// dismisses the overlay without choosing.
        /// </summary>
        private DelegateCommand _countryClicked;
        public DelegateCommand CountryClicked => _countryClicked ?? (_countryClicked = new DelegateCommand(ExecuteCountryClicked));
        private void ExecuteCountryClicked()
        {
            IsContentViewCountry = true;
        }
        private bool isContentViewCountry;
        public bool IsContentViewCountry
        {
            get => isContentViewCountry;
            set => SetProperty(ref isContentViewCountry, value);
        }

        private string countryCode;
        public string CountryCode
        {
            get => countryCode;
            set => SetProperty(ref countryCode, value);
        }
        private bool _IsCountryCode;
        public bool IsCountryCode
        {
            get => _IsCountryCode;
            set => SetProperty(ref _IsCountryCode, value);
        }
        /// <summary>
        /// Fetches the code for country id x and shows only the first returned item's Text. A
        /// failed result leaves CountryCode unchanged, and any exception, including one from an
        /// empty list at Data[0], is swallowed after hiding the loader.
        /// </summary>
        private async void GetCountryCode(int x)
        {
            try
            {
                UserDialogs.Instance.ShowLoading();
                WebServiceResult<List<CSelectItem>> CountryCoderesult = await ApiCall.CountryCode(x);
                UserDialogs.Instance.HideLoading();
                if (CountryCoderesult.IsSuccess)
                {
                    IsCountryCode = true;
                    CountryCode = CountryCoderesult.Data[0].Text;
                }

            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }

        }
        private DelegateCommand<KeywordModel> _CountryCommand;
        public DelegateCommand<KeywordModel> CountryCommand
        {
            get { return _CountryCommand ?? (_CountryCommand = new DelegateCommand<KeywordModel>(ExecuteCountryCommand)); }
        }


        /// <summary>
        /// Filled by KeyWordData with the same list instance as MaincountryList.
        /// </summary>
        List<KeywordModel> countryList;
        public List<KeywordModel> CountryList
        {
            get => countryList;
            set => SetProperty(ref countryList, value);
        }
        List<KeywordModel> MaincountryList;
        public List<KeywordModel> MainCountryList
        {
            get => MaincountryList;
            set => SetProperty(ref MaincountryList, value);
        }
        public string temp { get; set; }
        /// <summary>
        /// Copies the chosen entry's text and id, closes the picker, then starts the code lookup.
        /// The lookup is async void and is not awaited, so CountryCode updates later.
        /// </summary>
        private void ExecuteCountryCommand(KeywordModel countryModel)
        {
            CountryType = countryModel.Text;
            CountryId = countryModel.Value;
            IsContentViewCountry = false;
            GetCountryCode(CountryId);
        }
        private DelegateCommand _CloseClicked;
        public DelegateCommand CloseClicked => _CloseClicked ?? (_CloseClicked = new DelegateCommand(ExecuteCloseClicked));

        private void ExecuteCloseClicked()
        {
            IsContentViewCountry = false;
        }

        /// <summary>
        /// Capitalizes only the first character and leaves the rest as it is, so "mcdonald" becomes
        /// "Mcdonald". Text of length 0 or 1 goes through ToUpper instead, so "a" becomes "A" and
        /// "" stays "".
        /// </summary>
        public string ToTitleCase(string str)
        {
            if (str == null)
            {
                return null;
            }
            else if (str.Length > 1)
                return char.ToUpper(str[0]) + str.Substring(1);

            return str.ToUpper();
        }

        /// <summary>
        /// Loads the selectable countries. A failed result or an exception leaves both lists as
        /// they were, and the loader is hidden either way.
        /// </summary>
        private async void KeyWordData()
        {
            UserDialogs.Instance.ShowLoading();

            try
            {
                var result = await ApiCall.CountryKeyword();
                if (result.IsSuccess)
                {
                    CountryList = result.Data;
                    // Assigns the backing field directly, so no change notification is raised for
                    // MainCountryList, and both properties refer to one list object.
                    MaincountryList = result.Data;
                }
            }
            catch (Exception ex) { }
            UserDialogs.Instance.HideLoading();
        }
        #endregion

        #region Public Property  
        /// <summary>
        /// Set from the package reply in OnNavigatedTo and handed to the payment page by
        /// UpdateSubscription.
        /// </summary>
        PaymentModel paymentModel;
        public bool? Is3MonthCompleted { get; set; }
        public string str3MonthCompletedDate { get; set; }
        #endregion
        #region Overrides  

        /// <summary>
        /// Runs on every arrival at the page: it loads the package and then the profile in
        /// sequence. The profile loads even when the package call fails.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {

            try
            {
                UserDialogs.Instance.ShowLoading();
                WebServiceResult<PaymentModel> toolBuyPackageResult = await ApiCall.ToolUserBoughtPackageApi();
                if (toolBuyPackageResult.IsSuccess)
                {
                    // PaymentMethod "Apple" gives "(" and any other non-null method gives "( ".
                    // With no method, Android gives "( " and other platforms give "(".
                    if (toolBuyPackageResult.Data.PaymentMethod != null)
                    {
                        if (toolBuyPackageResult.Data.PaymentMethod == "Apple")
                        {
                            CurrencySign = "(";
                        }
                        else
                        {
                            CurrencySign = "( ";
                        }
                    }
                    else
                    {
                        if (Device.RuntimePlatform == "Android")
                        {
                            CurrencySign = "( ";
                        }
                        else
                        {
                            CurrencySign = "(";
                        }
                    }
                    PaidAmount = toolBuyPackageResult.Data.PaymentForPackage;
                    ExpiryDate = toolBuyPackageResult.Data.strSubscriptionUpto;
                    StartDate = toolBuyPackageResult.Data.strSubscriptionStart;
                    CurrentPlan = toolBuyPackageResult.Data.PackageDisplayName + " ";
                    TotalTools = toolBuyPackageResult.Data.ToolCanBeAdded;
                    // Package id 3 hides the package section and every other id shows it; the
                    // null-conditional read guards against missing Data.
                    if (toolBuyPackageResult.Data?.PackageID == 3)
                    {
                        IsPackageVisible = false;
                    }
                    else
                    {
                        IsPackageVisible = true;
                    }
                    // After a failed package call paymentModel keeps its earlier value, which is
                    // null on the first visit.
                    paymentModel = toolBuyPackageResult.Data;
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(toolBuyPackageResult.ErrorMessage, $"{AppResources.Alert}", $"{AppResources.OK}");
                }
                WebServiceResult<SetUpAccountModel> toolSetupResult = await ApiCall.ToolUserInformationApi();
                if (toolSetupResult.IsSuccess)
                {
                    WatchOrganizer = toolSetupResult.Data.WatchOrganizer;
                    FirstName = toolSetupResult.Data.FName;
                    LastName = toolSetupResult.Data.LName;
                    Name = toolSetupResult.Data.FName + " " + toolSetupResult.Data.LName;
                    Phone = toolSetupResult.Data.MobileNumber;
                    Address = toolSetupResult.Data.Address;
                    PinCode = toolSetupResult.Data.PostCode;
                    Email = toolSetupResult.Data.Email;
                    Username = toolSetupResult.Data.UserName;
                    CountryType = toolSetupResult.Data.CountryName;
                    CountryId = toolSetupResult.Data.CountryId ?? 0;
                    // Takes the code prefix from the profile reply rather than calling
                    // GetCountryCode.
                    IsCountryCode = true;
                    CountryCode = toolSetupResult.Data.CountryCodePreFix;
                }
                UserDialogs.Instance.HideLoading();

            }
            catch (Exception ex)
            {
                // Any exception from either call hides the loader and shows a generic alert,
                // leaving already assigned fields in place.
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync(AppResources.Somethingwentwrong, $"{AppResources.Alert}", $"{AppResources.OK}");
            }
        }
        #endregion
    }
}
