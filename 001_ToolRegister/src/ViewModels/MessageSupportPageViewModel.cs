/*
 * Backs the support-message page: the user picks a subject, writes a description, can attach a
 * picture, and sends the message through WebServiceManager.SupportMessage. SelectSubject puts the
 * chosen item's text in Subject and its number in Value. CameraAndShotCommand stores the picture
 * bytes and turns the button for the source used green. SendCommand first checks that a subject
 * was chosen and the description is not blank, setting IsSubject or IsDes to flag a missing field.
 * It then builds a SupportMessageModel and returns to the home page on success.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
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
    public class MessageSupportPageViewModel : ViewModelBase
    {
        private readonly WebServiceManager webServiceManager;
        private string _SelectCube;
        private bool _IsSubject;
        private bool _IsCube;
        private bool _IsDes;
        private string _Description;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Captured once, when the view model is created; the message's SendDate is taken
        /// separately at send time.
        /// </summary>
        private string date = DateTime.Now.ToString("dd-MMM-yyyy  HH:mm");
        /// <summary>
        /// Both buttons start in the same colour; CameraAndShotCommand turns the one whose source
        /// gave the picture green and resets the other.
        /// </summary>
        private Color _BtnAddColor = Color.FromHex("#457471");
        private Color _BtnUseColor = Color.FromHex("#457471");
        /// <summary>
        /// Starts as the placeholder text, which SendCommand treats as "no subject chosen".
        /// </summary>
        private string subject = AppResources.SelectSubject;
        /// <summary>
        /// Null until a picture is taken, and sent as BugPicture either way.
        /// </summary>
        private byte[] picture;
        /// <summary>
        /// Upper-cases only the first character and leaves the rest as it is. Example: "hello
        /// world" gives "Hello world", "a" gives "A", an empty string comes back empty, and null
        /// comes back null.
        /// </summary>
        public string ToTitleCase(string str)
        {
            if (str == null)
                return str;

            if (str.Length > 1)
                return char.ToUpper(str[0]) + str.Substring(1);

            return str.ToUpper();
        }

        public string Date
        {
            get => date;
            set => SetProperty(ref date, value);
        }

        public Color BtnAddColor
        {
            get => _BtnAddColor;
            set => SetProperty(ref _BtnAddColor, value);
        }

        public Color BtnUseColor
        {
            get => _BtnUseColor;
            set => SetProperty(ref _BtnUseColor, value);
        }

        public string SelectCube
        {
            get => _SelectCube;
            set => SetProperty(ref _SelectCube, value);
        }
        public string Subject
        {
            get => subject;
            set => SetProperty(ref subject, value);
        }

        public bool IsSubject
        {
            get => _IsSubject;
            set => SetProperty(ref _IsSubject, value);
        }

        public bool IsCube
        {
            get => _IsCube;
            set => SetProperty(ref _IsCube, value);
        }

        public bool IsDes
        {
            get => _IsDes;
            set => SetProperty(ref _IsDes, value);
        }

        public string Description
        {
            // Reading the description also updates IsDes: true for whitespace-only text, false
            // otherwise, and unchanged when the value is null. The returned text has its first
            // letter upper-cased while _Description keeps the raw input, so both the view and
            // SendCommand see the capitalised form.
            get
            {
                if (_Description != null)
                {
                    if (string.IsNullOrEmpty(_Description?.Trim()))
                    {
                        IsDes = true;
                    }
                    else
                    {
                        IsDes = false;
                    }
                }
                return ToTitleCase(_Description);
            }
            set => SetProperty(ref _Description, value);
        }
        public MessageSupportPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            webServiceManager = new WebServiceManager();
            _navigationService = navigationService;
        }


        #region Commands

        public DelegateCommand<string> SendCommand => new DelegateCommand<string>(async (string x) =>
        {
            switch (x)
            {
                case "send":

                    // Comparing with the placeholder is the only check that a subject was picked,
                    // since Subject is set only by the SelectSubject popup.
                    if (Subject == AppResources.SelectSubject)
                    {
                        IsSubject = true;
                        break;
                    }
                    // Trim with the null-conditional covers both null and whitespace-only text.
                    // Reading Description here also runs the getter's IsDes update.
                    if (string.IsNullOrEmpty(Description?.Trim()))
                    {
                        IsDes = true;
                        break;
                    }
                    // Subject is sent as the numeric Value rather than the visible text. CreatedBy
                    // comes from the stored UserID, with 0 when it is missing.
                    SupportMessageModel objSupportMessageModel = new SupportMessageModel()
                    {
                        DeviceType = Device.RuntimePlatform.ToString(),
                        BugPicture = picture,
                        Description = Description,
                        Subject = Value,
                        CreatedBy = Preferences.Get(nameof(Settings.UserID),0),
                        SendDate = DateTime.Now,
                        CubeOrTagID = deviceId,
                        AppID=Common.AppNames.ToolRegister
                    };

                    UserDialogs.Instance.ShowLoading();
                    WebServiceResult<bool> isSupportMessageSend = await webServiceManager.SupportMessage(objSupportMessageModel);
                    // The overlay is hidden before either popup so the popup is not covered.
                    UserDialogs.Instance.HideLoading();
                    if (isSupportMessageSend.ErrorCode == 0)
                    {
                        await PopupNavigation.Instance.PushAsync(new AlertPop_Up(AppResources.Success, AppResources.ThankYouSupport));
                        // The absolute path resets the navigation stack to the home page after the
                        // thank-you popup has been pushed.
                        await _navigationService.NavigateAsync("/DashBoardPage/NavigationPage/HomePage"); 
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(new AlertPop_Up(AppResources.Alert, isSupportMessageSend.ErrorMessage));
                    }
                    break;
                // Cancel leaves without sending and goes to the same home route as a successful
                // send.
                case "cancel":
                    await _navigationService.NavigateAsync("/DashBoardPage/NavigationPage/HomePage"); 
                    break;

                default:
                    break;
            }

        });
     
        /// <summary>
        /// Set only by SelectSubject from the chosen item's Value string; it stays 0 until a
        /// subject is picked.
        /// </summary>
        public byte Value
        { get; set; }
        public int deviceId
        { get; set; }
        /// <summary>
        /// Only the "subject" parameter opens the list. The popup callback casts the picked object
        /// to ItemModel, copies its Text into Subject, parses its Value with byte.Parse, and clears
        /// the IsSubject flag. Example: picking "Feed-back" sets Subject to "Feed-back" and Value
        /// to 3.
        /// </summary>
        public DelegateCommand<string> SelectSubject => new DelegateCommand<string>(async (z) =>
        {
            if (z == "subject")
            {
                List<ItemModel> Reasonlst = new List<ItemModel>
                                   {
                            new ItemModel { Text = "Issue", Value="4" },
                            new ItemModel{ Text = "Feed-back", Value="3"},
                            new ItemModel{ Text = "Other", Value="4"},
                        };
                await PopupNavigation.Instance.PushAsync(new MessageListPopup(Reasonlst, x =>
                {
                    ItemModel result = x as ItemModel;
                    Subject = result.Text;
                    Value = byte.Parse(result.Value);
                    IsSubject = false;
                }, "Subject"));
            }

        });
        /// <summary>
        /// "camera" uses GetPicturefromCameraServicewithImage and "shot" uses CameraService(true).
        /// Each keeps Item1 of the returned tuple as the picture and turns its own button green
        /// while resetting the other. A null result keeps the previous picture and colours. Any
        /// exception is written to the console and shown in an alert popup.
        /// </summary>
        public DelegateCommand<string> CameraAndShotCommand => new DelegateCommand<string>(async (string x) =>
        {
            try
            {
                switch (x)
                {
                    case "camera":
                        var imagedata1 = await CommanHelper.GetPicturefromCameraServicewithImage();
                        if (imagedata1 == null)
                            return;
                        picture = imagedata1.Item1;
                        BtnAddColor = Color.Green;
                        BtnUseColor = Color.FromHex("#457471");
                        break;
                    case "shot":
                        var imagedata = await CommanHelper.CameraService(true);
                        if (imagedata != null)
                        {
                            picture = imagedata.Item1;
                            BtnUseColor = Color.Green;
                            BtnAddColor = Color.FromHex("#457471");
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                await PopupNavigation.Instance.PushAsync(new AlertPop_Up(AppResources.Alert, ex.Message));
            }
        });
        #endregion
    }
}
