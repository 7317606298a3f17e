/*
 * Backs a registration form in which each input is a bindable property. The getters of FirstName,
 * LastName, PinCode, Email and Phone re-validate on every read and set an Is… flag that is true
 * when the field should show an error. The constructor starts loading the occupation and country
 * lists from ApiCall, and picking a country fetches a country code for it. PartnerClick checks all
 * fields and the birth date and requires a country and an occupation. If no RoleID is set, it
 * shows a list popup before running SaveCommand. SaveCommand trims the fields, copies them into
 * the shared SetUpAccountModel, posts it and branches on the returned ErrorCode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Services;
using static ToolRegister.Helpers.Common;
using ToolRegister.Model;
using ToolRegister.Popups;
using ToolRegister.Resources;
using ToolRegister.ServiceConfiguration;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ToolRegister.ViewModels
{
    public class SignUpPageViewModel : ViewModelBase
    {
        #region ----------- Private Fields -----------

        /// <summary>
        /// The popups fill in OccupationID and RoleID, and ExecuteSaveCommand adds every form
        /// field. ExecutePartnerClickCommand reads OccupationID and RoleID to decide whether the
        /// form can be sent.
        /// </summary>
        private SetUpAccountModel model;

        string countryCode;
        /// <summary>
        /// Only the first character is upper-cased and the rest stays as typed. "smith" gives
        /// "Smith", "mcDonald" gives "McDonald", "a" gives "A", and an empty string stays empty.
        /// </summary>
        public string ToTitleCase(string str)
        {
            if (str == null)
                return null;

            if (str.Length > 1)
                return Char.ToUpper(str[0]) + str.Substring(1);

            return str.ToUpper();

        }
        public string CountryCode
        {
            get { return countryCode; }
            set { SetProperty(ref countryCode, value, "CountryCode"); }
        }
        /// <summary>
        /// Switched on once a country code has been fetched, so here true means "show the code".
        /// This is unlike the field flags below, where true signals an error.
        /// </summary>
        bool _IsCountryCode;
        public bool IsCountryCode
        {
            get { return _IsCountryCode; }
            set { SetProperty(ref _IsCountryCode, value, "IsCountryCode"); }
        }
        /// <summary>
        /// The field flags from here on are error flags: true marks the field as invalid.
        /// ExecutePartnerClickCommand continues only when IsFirstName, IsLastName, IsDOB, IsEmail,
        /// IsPinCode and IsPhone are all false.
        /// </summary>
        bool _IsFirstName;
        public bool IsFirstName
        {
            get { return _IsFirstName; }
            set { SetProperty(ref _IsFirstName, value, "IsFirstName"); }
        }
        bool _IsLastName;
        public bool IsLastName
        {
            get { return _IsLastName; }
            set { SetProperty(ref _IsLastName, value, "IsLastName"); }
        }
        bool _IsPartnar;
        public bool IsPartnar
        {
            get { return _IsPartnar; }
            set { SetProperty(ref _IsPartnar, value, "IsPartnar"); }
        }
        /// <summary>
        /// Starts as the prompt to enter a birth date. ValidateDate replaces it with the past-date
        /// or incorrect-date message.
        /// </summary>
        string _DOBMessage = Resources.AppResources.PleaseEnterYourDateOfBirth;
        string _DOB;
        public string DOB
        {
            get { return _DOB; }
            set { SetProperty(ref _DOB, value, "DOB"); }
        }
        bool _IsDOB;
        public bool IsDOB
        {
            get { return _IsDOB; }
            set { SetProperty(ref _IsDOB, value, "IsDOB"); }
        }

        bool _IsPhone;
        public bool IsPhone
        {
            get { return _IsPhone; }
            set { SetProperty(ref _IsPhone, value, "IsPhone"); }
        }
        public string DOBMessage
        {
            get { return _DOBMessage; }
            set { SetProperty(ref _DOBMessage, value, "DOBMessage"); }
        }
        private bool _IsPinCode;

        public bool IsPinCode
        {
            get { return _IsPinCode; }
            set { SetProperty(ref _IsPinCode, value, "IsPinCode"); }
        }
        private string _PinCodeMessage;
        public string PinCodeMessage
        {
            get { return _PinCodeMessage; }
            set { SetProperty(ref _PinCodeMessage, value, "PinCodeMessage"); }
        }
        string pinCode;
        public string PinCode
        {
            // Validation runs on every read, so any binding refresh updates IsPinCode, and a null
            // value skips the check. A whitespace-only value sets the message but leaves IsPinCode
            // false; ExecutePartnerClickCommand then flags it through IsNullOrWhiteSpace.
            get
            {
                if (pinCode != null)
                {
                    if (string.IsNullOrWhiteSpace(pinCode) || string.IsNullOrEmpty(pinCode))
                    {
                        IsPinCode = false;
                        PinCodeMessage = Resources.AppResources.PleaseEnterPostCode;
                    }
                    else
                    {
                        // The character class allows apostrophes, spaces, digits and ASCII
                        // letters. "SW1A 1AA" passes, while "AB-12" fails on the hyphen and sets
                        // IsPinCode.
                        if (Regex.IsMatch(pinCode, "^[' '0-9a-zA-Z]+$"))
                        {
                            IsPinCode = false;
                        }
                        else
                        {
                            IsPinCode = true;
                            PinCodeMessage = Resources.AppResources.PleaseEnterPostCode;
                        }
                    }



                }

                return pinCode;
            }
            set { SetProperty(ref pinCode, value, "PinCode"); }
        }

        string _PartnarTitle = Resources.AppResources.heardabout;
        public string PartnarTitle
        {
            get { return _PartnarTitle; }
            set { SetProperty(ref _PartnarTitle, value, "PartnarTitle"); }
        }

        string countryType = Resources.AppResources.selectCountry;
        public string CountryType
        {
            get { return countryType; }
            set { SetProperty(ref countryType, value, "CountryType"); }
        }
        private IPageDialogService _pageDialogService;
        private DelegateCommand _countryClicked;
        /// <summary>
        /// The command is created on first read and reused afterwards, like the other lazily built
        /// commands in this class.
        /// </summary>
        public DelegateCommand CountryClicked =>
            _countryClicked ?? (_countryClicked = new DelegateCommand(ExecuteCountryClicked));

        async void ExecuteCountryClicked()
        {
            // The popup lists CountryList and reports the chosen item. The callback shows the
            // item's text, stores its Value as Countryid and starts the country code lookup.
            await PopupNavigation.Instance.PushAsync(new CountryListPopup(CountryList, (x) =>
             {
                 CountryType = x.Text;
                 Countryid = x.Value;
                 GetCountryCode(Countryid);
             }));
        }

        bool isContentViewCountry;
        public bool IsContentViewCountry
        {
            get { return isContentViewCountry; }
            set { SetProperty(ref isContentViewCountry, value, "IsContentViewCountry"); }
        }

        string firstName;
        public string FirstName
        {
            get
            {
                // Each read flags a blank or whitespace-only name and returns the name with its
                // first letter capitalised. Every reader therefore sees the title-cased form,
                // including the Trim in ExecuteSaveCommand.
                if (firstName != null)
                {
                    IsFirstName = string.IsNullOrEmpty(firstName.Trim()) ? true : false;
                }

                return ToTitleCase(firstName);
            }
            set
            {
                SetProperty(ref firstName, value, "FirstName");
            }
        }
        string lastName;
        public string LastName
        {
            get
            {
                if (lastName != null)
                {
                    IsLastName = string.IsNullOrEmpty(lastName.Trim()) ? true : false;
                }
                return ToTitleCase(lastName);
            }
            set
            {
                SetProperty(ref lastName, value, "LastName");
            }
        }

        bool _dobTimePicker;
        public bool DobTimePicker
        {
            get { return _dobTimePicker; }
            set { SetProperty(ref _dobTimePicker, value, "DobTimePicker"); }
        }

        bool _IsEmail;
        public bool IsEmail
        {
            get { return _IsEmail; }
            set { SetProperty(ref _IsEmail, value, "IsEmail"); }
        }

        string _EmailMessage = Resources.AppResources.PleaseEnterEmail;
        public string EmailMessage
        {
            get { return _EmailMessage; }
            set { SetProperty(ref _EmailMessage, value, "EmailMessage"); }
        }
        string _PhoneMessage;
        public string PhoneMessage
        {
            get { return _PhoneMessage; }
            set { SetProperty(ref _PhoneMessage, value, "PhoneMessage"); }
        }

        string _Email;
        public string Email
        {
            get
            {
                if (_Email != null)
                {
                    // Whitespace-only input clears IsEmail here, and ExecutePartnerClickCommand
                    // later sets it through IsNullOrWhiteSpace. Non-blank input is trimmed only
                    // for matching; the stored value keeps its spaces until the save.
                    if (string.IsNullOrWhiteSpace(_Email) || string.IsNullOrEmpty(_Email))
                    {
                        IsEmail = false;
                        EmailMessage = Resources.AppResources.PleaseEnterEmail;
                    }
                    else
                    {
                        if (Regex.IsMatch(_Email.Trim(), "\\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\\Z", RegexOptions.IgnoreCase))
                        {
                            IsEmail = false;
                        }
                        else
                        {
                            IsEmail = true;
                            EmailMessage = "Check this e-mail is correct as your User ID will be sent to it. ";
                        }
                    }
                }

                return _Email;
            }
            set
            {
                SetProperty(ref _Email, value, "Email");
            }
        }

        string address;
        public string Address
        {
            get
            {
                // Address is only title-cased on read. It has no validation flag, and
                // ExecuteSaveCommand does not require it.
                return ToTitleCase(address);
            }
            set { SetProperty(ref address, value, "Address"); }
        }

        string phone;
        public string Phone
        {
            get
            {
                // Only emptiness is checked, so any non-blank text is accepted as a phone number.
                if (phone != null)
                {
                    IsPhone = string.IsNullOrEmpty(phone.Trim()) ? true : false;
                }

                return phone;
            }
            set { SetProperty(ref phone, value, "Phone"); }
        }
        ObservableCollection<KeywordModel> _KeywordList;
        public ObservableCollection<KeywordModel> KeywordList
        {
            get { return _KeywordList; }
            set { SetProperty(ref _KeywordList, value, "KeywordList"); }
        }
        /// <summary>
        /// This list is fixed in the constructor, and the Value of the chosen item becomes
        /// model.RoleID.
        /// </summary>
        ObservableCollection<KeywordModel> _RollKeywordList;
        public ObservableCollection<KeywordModel> RollKeywordList
        {
            get { return _RollKeywordList; }
            set { SetProperty(ref _RollKeywordList, value, "RollKeywordList"); }
        }
        string _ToolType = Resources.AppResources.selectOccupation;
        public string ToolType
        {
            get { return _ToolType; }
            set { SetProperty(ref _ToolType, value, "ToolType"); }
        }
        private DelegateCommand _ToolTypeClicked;
        public DelegateCommand ToolTypeClicked =>
            _ToolTypeClicked ?? (_ToolTypeClicked = new DelegateCommand(ExecuteToolTypeClicked));

        async void ExecuteToolTypeClicked()
        {
            // The chosen occupation's Value goes into model.OccupationID, which
            // ExecutePartnerClickCommand requires to be non-null before saving.
            await PopupNavigation.Instance.PushAsync(new ListPopup(Resources.AppResources.OccupationList, KeywordList, (x) =>
            {
                ToolType = x.Text;
                model.OccupationID = x.Value;
            }));
        }

        private DelegateCommand _PartnerClick;
        public DelegateCommand PartnerClick =>
             _PartnerClick ?? (_PartnerClick = new DelegateCommand(ExecutePartnerClickCommand));
        async void ExecutePartnerClickCommand()
        {
            try
            {
                // Each condition first reads a validating getter, which may reset the flag, and
                // then forces the flag on for blank input. For PinCode "  ", the getter leaves
                // IsPinCode false and this chain then sets it to true.
                if (string.IsNullOrWhiteSpace(FirstName))
                {
                    IsFirstName = true;
                }
                if (string.IsNullOrWhiteSpace(LastName))
                {
                    IsLastName = true;
                }
                if (string.IsNullOrWhiteSpace(PinCode))
                {
                    IsPinCode = true;
                    PinCodeMessage = "Please enter Post Code";
                }
                if (string.IsNullOrWhiteSpace(DOB))
                {
                    IsDOB = true;
                }
                if (string.IsNullOrWhiteSpace(Phone))
                {
                    IsPhone = true;
                    PhoneMessage = "Please enter Mobile number";
                }
                if (string.IsNullOrWhiteSpace(Email))
                {
                    IsEmail = true;
                    EmailMessage = Resources.AppResources.PleaseEnterEmail;
                }
                // The date is checked after all the field checks so that every error shows at
                // once. A bad or non-past date stops the method here even when the other fields
                // are valid.
                if (!ValidateDate())
                    return;

                if (!IsFirstName && !IsLastName && !IsDOB && !IsEmail && !IsPinCode && !IsPhone)
                {

                    // Countryid stays 0 until a country is picked, because an int field defaults
                    // to zero.
                    if (Countryid == 0)
                    {
                        await UserDialogs.Instance.AlertAsync("Please select country", Resources.AppResources.Alert, Resources.AppResources.OK);
                        return;
                    }
                    else if (model.OccupationID == null)
                    {
                        await UserDialogs.Instance.AlertAsync("Please select occupation", Resources.AppResources.Alert, Resources.AppResources.OK);
                        return;
                    }
                    else
                    {
                        // The referral popup appears only while RoleID is null. Its callback sets
                        // RoleID and then saves, so a later tap goes straight to SaveCommand.
                        if (model.RoleID == null)
                        {
                            await PopupNavigation.Instance.PushAsync(new ListPopup(Resources.AppResources.How_you_heard, RollKeywordList, (x) =>
                            {
                                model.RoleID = x.Value;


                                SaveCommand.Execute();
                            }));
                        }
                        else
                        {
                            SaveCommand.Execute();
                        }
                        
                       

                    }

                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            { }
            // This line is reached only when the try block ends without a return or when an
            // exception has been caught.
            UserDialogs.Instance.HideLoading();
        }

        private DelegateCommand _SaveCommand;
        public DelegateCommand SaveCommand =>
            _SaveCommand ?? (_SaveCommand = new DelegateCommand(ExecuteSaveCommand));

        async void ExecuteSaveCommand()
        {
            try
            {
                // Each line reads the getter, so names come back title-cased before trimming, and
                // the next read re-runs validation. A null field makes Trim throw, and the catch
                // then ends the save without sending anything.
                FirstName = FirstName.Trim();
                PinCode = PinCode.Trim();
                LastName = LastName.Trim();
                Email = Email.Trim();
                // IsDOB can still be true from an earlier ValidateDate failure, and in that case
                // nothing is sent.
                if (!IsDOB)
                {
                    UserDialogs.Instance.ShowLoading();
                    // Email, Phone and DOB are not rechecked here because
                    // ExecutePartnerClickCommand has already checked them.
                    if (!string.IsNullOrEmpty(FirstName) &&
                      !string.IsNullOrEmpty(PinCode) &&
                      !string.IsNullOrEmpty(LastName) &&
                       Countryid != 0)
                    {
                        model.Address = Address;
                        model.MobileNumber = Phone;
                        model.FName = FirstName;
                        model.PostCode = PinCode;
                        model.CountryId = Countryid;
                        model.Email = Email;
                        model.strDOB = DOB;
                        model.LName = LastName;
                        model.AppName = AppNames.ToolRegister;
                        // Android sends AppInfo.VersionString, and every other platform sends
                        // AppInfo.BuildString.
                        model.AppVersion = Device.RuntimePlatform == "Android" ? AppInfo.VersionString : AppInfo.BuildString;
                        WebServiceResult<AccountModelReq> otpresult = await ApiCall.PostRegistrationApi(model);
                        // ErrorCode 0 means success. After the alert, the page goes back and
                        // passes the registered Username to the previous page as a navigation
                        // parameter.
                        if (otpresult.ErrorCode == 0)
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(Resources.AppResources.Thankyouforregistering + "\n" + Resources.AppResources.Pleasecheckyouremail, Resources.AppResources.Alert, Resources.AppResources.OK);
                            UserDialogs.Instance.ShowLoading();
                            await PageNavigation.GoBackAsync(("Username", otpresult.Data.Username));
                        }
                        else if (otpresult.ErrorCode == 1)
                        {
                            UserDialogs.Instance.HideLoading();
                            // For ErrorCode 1 the user decides: Continue goes back without
                            // parameters, and Cancel hides the spinner and stays on the form.
                            var alert = await UserDialogs.Instance.ConfirmAsync(otpresult.ErrorMessage, Resources.AppResources.Error, Resources.AppResources.Continue, Resources.AppResources.Cancel);
                            UserDialogs.Instance.ShowLoading();
                            if (alert)
                            {
                                await PageNavigation.GoBackAsync();
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                return;
                            }
                        }
                        else if (otpresult.ErrorCode == 2)
                        {
                            // ErrorCode 2 shows the server message, shows the spinner again and
                            // falls through to the HideLoading at the end of the method.
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(otpresult.ErrorMessage, Resources.AppResources.Error, Resources.AppResources.OK);
                            UserDialogs.Instance.ShowLoading();
                        }
                        else
                        {
                            // Any other code shows the server message under the Alert title and
                            // keeps the form open.
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(otpresult.ErrorMessage, Resources.AppResources.Alert, Resources.AppResources.OK);
                        }





                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(Resources.AppResources.Alltherequiredfields, Resources.AppResources.Alert, Resources.AppResources.OK);
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            { }
            UserDialogs.Instance.HideLoading();


        }

        /// <summary>
        /// Returns true only for a date strictly before today. A DOB equal to today fails with the
        /// past-date message.
        /// </summary>
        private bool ValidateDate()
        {
            try
            {
                // DOB holds English month names, so it is parsed with the invariant culture. A null
                // DOB converts to DateTime.MinValue, which passes this check.
                if (Convert.ToDateTime(DOB, System.Globalization.CultureInfo.InvariantCulture) < DateTime.Now.Date)
                {
                    return true;
                }
                else
                {
                    IsDOB = true;
                    DOBMessage = Resources.AppResources.PleaseEnterPastDate;
                    return false;

                }
            }
            catch (Exception ex)
            {
                // Any parse failure, such as text that is not a date, marks the field with the
                // incorrect-date message.
                IsDOB = true;
                DOBMessage = Resources.AppResources.DateOfBirthIsIncorrect;
                return false;

            }

        }

        private DelegateCommand _CancelCommand;
        /// <summary>
        /// Asks for confirmation before leaving only when a text field has content. DOB and the
        /// country and occupation choices are not checked, so a form with only those set closes at
        /// once. Reading these properties also runs their validation.
        /// </summary>
        public DelegateCommand CancelCommand =>
           _CancelCommand ?? (_CancelCommand = new DelegateCommand(async () =>
              {
                  if (!string.IsNullOrWhiteSpace(FirstName) ||
                   !string.IsNullOrWhiteSpace(LastName) ||
                   !string.IsNullOrWhiteSpace(Email) ||
                   !string.IsNullOrWhiteSpace(Address) ||
                   !string.IsNullOrWhiteSpace(PinCode) ||
                   !string.IsNullOrWhiteSpace(Phone))
                  {
                      if (await _pageDialogService.DisplayAlertAsync(Resources.AppResources.Alert, Resources.AppResources.Do_want_cancel_Registration, Resources.AppResources.Yes, Resources.AppResources.No))
                      {
                          await PageNavigation.GoBackAsync();
                      }

                  }
                  else
                  {
                      await PageNavigation.GoBackAsync();
                  }
              }));
        public SignUpPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService,IDialogService dialogService)

           : base(navigationService,pageDialogService, dialogService)
        {
            Title = Resources.AppResources.Registration;
            // The dialog service is kept for the confirmation in CancelCommand.
            _pageDialogService = pageDialogService;
            CountryList = new List<KeywordModel>();
            MaincountryList = new List<KeywordModel>();
            KeywordList = new ObservableCollection<KeywordModel>();
            // One model instance lives as long as the page, and the popup callbacks and
            // ExecuteSaveCommand all write into it.
            model = new SetUpAccountModel();
            // These are the fixed choices for the referral popup, and the Value of the picked item
            // becomes model.RoleID.
            RollKeywordList = new ObservableCollection<KeywordModel>()
            {
                new KeywordModel(){Text=Resources.AppResources.Builders,Value=29},
                new KeywordModel(){Text=Resources.AppResources.SafeLocal,Value=19},
                new KeywordModel(){Text=Resources.AppResources.theabove,Value=32},
            };

            // KeyWordData starts without being awaited, so the constructor returns before the
            // lists arrive. The properties raise change notifications when the results are
            // assigned.
            KeyWordData();


        }

        #endregion
        public DelegateCommand<KeywordModel> CountryCommand =>
            _CountryCommand ?? (_CountryCommand = new DelegateCommand<KeywordModel>(ExecuteCountryCommand));
        private List<KeywordModel> countryList;
        public List<KeywordModel> CountryList
        {
            get { return countryList; }
            set { SetProperty(ref countryList, value, "CountryList"); }
        }

        /// <summary>
        /// KeyWordData sets this field directly, so MainCountryList raises no change notification
        /// at that point. The field then holds the same list object as CountryList.
        /// </summary>
        List<KeywordModel> MaincountryList;
        public List<KeywordModel> MainCountryList
        {
            get { return MaincountryList; }
            set { SetProperty(ref MaincountryList, value, "MainCountryList"); }
        }
        private DelegateCommand<KeywordModel> _CountryCommand;

        int countryid;
        public int Countryid
        {
            get { return countryid; }
            set { SetProperty(ref countryid, value, "Countryid"); }
        }

        /// <summary>
        /// A second way to pick a country, from an inline list rather than the popup. It also hides
        /// that list.
        /// </summary>
        private void ExecuteCountryCommand(KeywordModel countryModel)
        {
            CountryType = countryModel.Text;
            Countryid = countryModel.Value;
            IsContentViewCountry = false;
            GetCountryCode(Countryid);
        }

        /// <summary>
        /// Only the Text of the first returned item is used, and IsCountryCode turns on to show it.
        /// When IsSuccess is false, the previous code stays.
        /// </summary>
        async void GetCountryCode(int x)
        {
            try
            {
                UserDialogs.Instance.ShowLoading();
                WebServiceResult<List<CSelectItem>> result = await ApiCall.CountryCode(x);
                UserDialogs.Instance.HideLoading();
                if (result.IsSuccess)
                {
                    IsCountryCode = true;
                    CountryCode = result.Data[0].Text;
                }
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// The occupation list is fetched first and the country list second. If the first call
        /// throws, control jumps to the catch, so CountryList keeps the empty list set in the
        /// constructor.
        /// </summary>
        async void KeyWordData()
        {
            UserDialogs.Instance.ShowLoading();
            try
            {

                WebServiceResult<ObservableCollection<KeywordModel>> result = await ApiCall.OccupationKeyword();
                KeywordList = result.Data;
                WebServiceResult<List<KeywordModel>> results = await ApiCall.CountryKeyword();
                CountryList = results.Data;
                MaincountryList = results.Data;
            }
            catch (Exception ex)
            { }
            UserDialogs.Instance.HideLoading();
        }



    }
}
