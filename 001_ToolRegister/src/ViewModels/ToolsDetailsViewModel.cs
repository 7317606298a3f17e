/*
 * Backs the details page for one tool, which works in two modes: an already registered tool, or a
 * new tool still being set up with image bytes in memory. OnNavigatedTo copies the incoming
 * ToolsModel into the bound properties, and the review command packs them back into a ToolsModel
 * for the ToolReview page. toolsModeltapped is shared by the report, delete and ownership-transfer
 * flows, which all take Deviceasset_idx from it. Report choices run through chained popups: report
 * type, then, for Sold, the owner actions. The constructor builds the fixed choice lists and
 * starts loading the tool-type keywords.
 */
using System;
using Prism.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using System.ComponentModel;
using Prism.Services.Dialogs;
using ToolRegister.Model;
using ToolRegister.Popups;
using ToolRegister.Resources;
using ToolRegister.ServiceConfiguration;
using Rg.Plugins.Popup.Services;
using ToolRegister.Helpers;
using Xamarin.Forms;
using Xamarin.Essentials;
using ZXing;
using ZXing.Net.Mobile.Forms;
using ToolRegister.Views;

namespace ToolRegister.ViewModels
{
    public class ToolsDetailsViewModel : ViewModelBase
    {
        private IPageDialogService _pageDialogService;
        /// <summary>
        /// Starts as the placeholder prompt; review treats a ToolType still equal to it as "no type
        /// chosen".
        /// </summary>
        string _ToolType = AppResources.selectToolType;
        private int reroprtValue;
        private string report;
        private bool _DeleteBtn;
        /// <summary>
        /// Set from the "Toolsmodel" navigation parameter or rebuilt by review; the constructor
        /// gives it an empty instance so it is never null before navigation.
        /// </summary>
        public ToolsModel toolsModeltapped { get; set; }
        public ToolsModel toolsModel { get; set; }
        public string ImageUrl { get; set; }
        public string ReceiptImageUrl { get; set; }
        public int ReceiptImageType { get; set; }
        public byte[] DeviceImage { get; set; }
        public byte[] DeviceImagereceipt { get; set; }
        public string ImageString { get; set; }
        public string RecieptImageString { get; set; }
        public ObservableCollection<KeywordModel> KeywordList
        {
            get { return _KeywordList; }
            set { SetProperty(ref _KeywordList, value); }
        }

        public ObservableCollection<KeywordModel> KeywordReportList
        {
            get { return keywordReportList; }
            set { SetProperty(ref keywordReportList, value); }
        }
        public int ReroprtValue
        {
            get { return reroprtValue; }
            set
            {
                SetProperty(ref reroprtValue, value);
            }
        }

        private DelegateCommand<KeywordModel> _SendreportCommand;
        public DelegateCommand<KeywordModel> SendreportCommand
        {
            get { return _SendreportCommand ?? (_SendreportCommand = new DelegateCommand<KeywordModel>(ExecuteSendreportCommand)); }
        }

        /// <summary>
        /// Entry point for a report-type choice from the report popup. Value 4 branches to the
        /// owner-action popup; any other value is sent to the server as a one-tool report at the
        /// device's current location.
        /// </summary>
        public async void ExecuteSendreportCommand(KeywordModel keywordModel)
        {

            UserDialogs.Instance.ShowLoading();
            try
            {
                // Value 4 is the Sold entry of KeywordReportList.
                if (keywordModel.Value == 4)
                {
                    // Only the chosen item's text is passed on, because ExecuteSoldCommand matches
                    // on the translated text, not on the item's Value.
                    await PopupNavigation.Instance.PushAsync(new ListPopup(AppResources.SoldType, KeywordOwnerList, async (x) =>
                    {
                        ExecuteSoldCommand(x.Text);
                    }), true);

                }
                else
                {
                    // The item's Value becomes the report type directly, so Lost 1 and Stolen 2
                    // from the constructor list must match BullentinIdentifier.
                    MulipleToolReportModel model = new MulipleToolReportModel
                    {
                        CreatedBy = Settings.UserID,
                        ReportType = (BullentinIdentifier)keywordModel.Value,
                        DeviceAssetsIDs = new List<int>() { toolsModeltapped.Deviceasset_idx }
                    };
                    // A null result ends the report without sending anything and with no message
                    // to the user.
                    var location = await CommanHelper.GetLocationService();
                    if (location == null)
                    {
                        UserDialogs.Instance.HideLoading();
                        return;
                    }
                    model.Latitude = location.Item1;
                    model.Longitude = location.Item2;

                    // On success the alert shows the item's text in lower case, for example "Lost"
                    // gives "“<reportedyourtool> lost. <ItwilnowappearonDodgy>”".
                    var response = await ApiCall.MulipleToolReportApi(model);
                    if (response.ErrorCode == 0)
                    {
                        // Value 2 is Stolen, whatever the item's translated text. Only then is the
                        // extra notification sentence added to the message.
                        if (keywordModel.Value == 2)
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync("“" + AppResources.reportedyourtool + " " + keywordModel.Text.ToLower()
                            + ". " + AppResources.ItwilnowappearonDodgy + ". " + AppResources.notificationhasbeensent + "”", AppResources.Alert, AppResources.OK);
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync("“" + AppResources.reportedyourtool + " " + keywordModel.Text.ToLower()
                            + ". " + AppResources.ItwilnowappearonDodgy + "”", AppResources.Alert, AppResources.OK);
                        }
                        await PageNavigation.GoBackAsync();
                    }
                    else if (response.ErrorMessage.ToLower().Trim() == "internal server error")
                    {
                        // An error message of "internal server error" (any case, surrounding
                        // spaces ignored) is handled exactly like success: the same alerts, then
                        // back navigation.
                        if (keywordModel.Value == 2)
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync("“" + AppResources.reportedyourtool + " " + keywordModel.Text.ToLower()
                            + ". " + AppResources.ItwilnowappearonDodgy + ". " + AppResources.notificationhasbeensent + "”", AppResources.Alert, AppResources.OK);
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync("“" + AppResources.reportedyourtool + " " + keywordModel.Text.ToLower()
                            + ". " + AppResources.ItwilnowappearonDodgy + "”", AppResources.Alert, AppResources.OK);
                        }

                        await PageNavigation.GoBackAsync();
                    }
                    else
                    {
                        // Any other error keeps the user on this page so the report can be tried
                        // again.
                        UserDialogs.Instance.HideLoading();

                        await UserDialogs.Instance.AlertAsync(response.ErrorMessage, AppResources.Error, AppResources.OK);

                    }
                }

            }

            catch (Exception ex)
            {

            }
            // Runs after every path, including the exception path, so the spinner never stays up;
            // on the Sold path it hides right after the popup opens.
            UserDialogs.Instance.HideLoading();

        }


        private string _Maker, _Model, _SerialNumber, _UniqueId, _Description, eyeOnOff = "\uF128";
        public string Report
        {
            get { return report; }
            set { SetProperty(ref report, value); }
        }

        public string Maker
        {
            get { return _Maker; }
            set { SetProperty(ref _Maker, value); }
        }
        public string Model
        {
            get { return _Model; }
            set { SetProperty(ref _Model, value); }
        }
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { SetProperty(ref _SerialNumber, value); }
        }
        public string UniqueId
        {
            get { return _UniqueId; }
            set { SetProperty(ref _UniqueId, value); }
        }
        public string Description
        {
            get { return _Description; }
            set { SetProperty(ref _Description, value); }
        }
        public bool DeleteBtn
        {
            get { return _DeleteBtn; }
            set { SetProperty(ref _DeleteBtn, value); }
        }
        public bool receiptAvailable { get; set; }
        /// <summary>
        /// Null values are ignored, so a tool with no Keyword keeps the current text, normally the
        /// placeholder.
        /// </summary>
        public string ToolType
        {
            get { return _ToolType; }
            set
            {
                if (value != null)
                    SetProperty(ref _ToolType, value);
            }
        }
        public DelegateCommand ReviewCommand => _ReviewCommand ?? (_ReviewCommand = new DelegateCommand(ExecuteReviewCommand));

        NavigationParameters navigationParams;
        /// <summary>
        /// Builds the model shown on ToolReview. Which mode applies depends only on whether
        /// DeviceImage holds bytes: without bytes the tool is treated as registered and sent under
        /// "toolsModeltapped" with image URLs; with bytes it is treated as new and sent under
        /// "model" with image bytes and strings.
        /// </summary>
        private async void ExecuteReviewCommand()
        {
            try
            {
                navigationParams = new NavigationParameters();
                if (DeviceImage == null)
                {
                    // Replaces the instance received on navigation, so later reads of
                    // toolsModeltapped see these edited values with Tapped set.
                    toolsModeltapped = new ToolsModel();
                    toolsModeltapped.Tapped = true;
                    toolsModeltapped.Maker = Maker;
                    toolsModeltapped.SerialNumber = SerialNumber;
                    toolsModeltapped.ModelNumber = Model;
                    // A placeholder type is stored as null rather than as the prompt text.
                    if (ToolType == AppResources.selectToolType)
                    {
                        toolsModeltapped.Keyword = null;
                    }
                    else
                    {
                        toolsModeltapped.Keyword = ToolType;
                    }
                    toolsModeltapped.description = Description;
                    toolsModeltapped.ImageUrl1 = ImageUrl;
                    toolsModeltapped.Deviceasset_idx = DeviceIdx;
                    toolsModeltapped.ReceiptImageUrl1 = ReceiptImageUrl;
                    toolsModeltapped.IsReceiptAvailable = receiptAvailable;
                    toolsModeltapped.UniqueIdentification = UniqueId;
                    // The int is narrowed to byte, so only values 0 to 255 survive unchanged.
                    toolsModeltapped.ReceiptImageType = (byte)ReceiptImageType;
                    navigationParams.Add("toolsModeltapped", toolsModeltapped);
                }
                else
                {
                    toolsModel = new ToolsModel();
                    toolsModel.Maker = Maker;
                    toolsModel.SerialNumber = SerialNumber;
                    toolsModel.ModelNumber = Model;
                    if (ToolType == AppResources.selectToolType)
                    {
                        toolsModel.Keyword = null;
                    }
                    else
                    {
                        toolsModel.Keyword = ToolType;
                    }
                    toolsModel.RecieptImageString = RecieptImageString;
                    toolsModel.ImageString = ImageString;
                    toolsModel.description = Description;
                    toolsModel.Deviceimage = DeviceImage;
                    toolsModel.Receiptimage = DeviceImagereceipt;
                    toolsModel.UniqueIdentification = UniqueId;
                    toolsModel.ReceiptImageType = (byte)ReceiptImageType;
                    navigationParams.Add("model", toolsModel);
                }
                await PageNavigation.NavigateAsync(nameof(Views.ToolReview), navigationParams);
            }

            catch (Exception ex)
            {

            }
        }
        public DelegateCommand ToolTypeClicked => _ToolTypeClicked ?? (_ToolTypeClicked = new DelegateCommand(ExecuteToolTypeClicked));


        /// <summary>
        /// Opens the keyword popup; the selected keyword's text becomes ToolType.
        /// </summary>
        private async void ExecuteToolTypeClicked()
        {
            await PopupNavigation.Instance.PushAsync(new ListPopup(AppResources.ToolType, KeywordList, async (x) =>
            {
                ToolType = x.Text;
            }), true);

        }
        public DelegateCommand DeleteCommand => _DeleteCommand ?? (_DeleteCommand = new DelegateCommand(ExecuteDeleteCommand));
        /// <summary>
        /// Asks first, then shows the loading indicator even if the answer is No; the final
        /// HideLoading clears it in both cases.
        /// </summary>
        private async void ExecuteDeleteCommand()
        {
            var answer = await UserDialogs.Instance.ConfirmAsync(AppResources.Areyousureyouwanttodeletethistool, AppResources.Alert, AppResources.Yes, AppResources.No);
            try
            {
                UserDialogs.Instance.ShowLoading();
                if (answer)
                {
                    // The whole tapped model is sent, so it must still carry the registered tool's
                    // Deviceasset_idx.
                    var response = await ApiCall.DeleteTool(toolsModeltapped);

                    if (response.ErrorCode == 0)
                    {
                        UserDialogs.Instance.HideLoading();

                        await UserDialogs.Instance.AlertAsync(AppResources.Tooldeletedsuccessfully, AppResources.Alert, AppResources.OK);
                        // Navigation back happens only after a successful delete; on an error the
                        // page stays open.
                        await PageNavigation.GoBackAsync();
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(response.ErrorMessage, AppResources.Alert, AppResources.OK);
                    }
                }

            }

            catch (Exception ex)
            {

            }
            UserDialogs.Instance.HideLoading();
        }

        public DelegateCommand CancelCommand => _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancelCommand));
        /// <summary>
        /// Leaves at once when a tool model is held, which includes the constructor's empty
        /// instance; the exit confirmation appears only when navigation set toolsModeltapped to
        /// null.
        /// </summary>
        private async void ExecuteCancelCommand()
        {
            if(toolsModeltapped!=null)
            {
                await PageNavigation.GoBackAsync();
            }
            else
            {
                var answer = await UserDialogs.Instance.ConfirmAsync(AppResources.wanttoexit, AppResources.Confirm, AppResources.Yes, AppResources.No);
                if (answer)
                {
                    await PageNavigation.GoBackAsync();
                }
            }

        }

        public DelegateCommand ScannerCommand => _ScannerCommand ?? (_ScannerCommand = new DelegateCommand(ExecuteScannerCommand));
        public int scan { get; set; }
        /// <summary>
        /// Scans a code with the camera and writes its text into SerialNumber.
        /// </summary>
        private async void ExecuteScannerCommand()
        {
            try
            {
                scan = 1;
                // Without camera permission nothing opens; the HideLoading call only clears an
                // indicator that may still be showing.
                if (await CommanHelper.CheckAndRequestPermissionAsync(new Permissions.Camera()) == PermissionStatus.Granted)
                {
                    var scannerPage = new ZXingScannerPage
                    {
                        Title = AppResources.ScanQRCode,
                    };

                    // The first result stops scanning so that later frames don't fire this handler
                    // again. The pop and the property write are sent to the main thread because
                    // they touch the UI.
                    scannerPage.OnScanResult += (result) =>
                    {
                        scannerPage.IsScanning = false;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Prism.PrismApplicationBase.Current.MainPage.Navigation.PopModalAsync();
                            SerialNumber = result.Text;
                        });
                    };

                    var cancelButton = new ToolbarItem
                    {
                        Text = AppResources.Cancel
                    };

                    cancelButton.Clicked += (s, e) =>
                    {
                        scannerPage.IsScanning = false;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Prism.PrismApplicationBase.Current.MainPage.Navigation.PopModalAsync();
                        });
                    };
                    // The scanner is wrapped in a NavigationPage so its bar can show the Cancel
                    // toolbar item.
                    var navPage = new NavigationPage(scannerPage);

                    navPage.ToolbarItems.Add(cancelButton);

                    await Prism.PrismApplicationBase.Current.MainPage.Navigation.PushModalAsync(navPage);
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                }
            }

            catch (Exception ex)
            {

            }
        }

        public string EyeOnOff
        {
            get { return eyeOnOff; }
            set { SetProperty(ref eyeOnOff, value); }
        }

        public DelegateCommand ReportCommand => _ReportCommand ?? (_ReportCommand = new DelegateCommand(ExecuteReportCommand));

        /// <summary>
        /// The text on the report button picks the action: when it reads Found, the tool is marked
        /// found right away; otherwise the popup of report types opens and the choice goes to
        /// ExecuteSendreportCommand.
        /// </summary>
        private async void ExecuteReportCommand()
        {
            UserDialogs.Instance.ShowLoading();
            try
            {
                // OnNavigatedTo sets Report to Found only for tools whose LostOrStolen is 1 or 2.
                if (Report == AppResources.Found)
                {
                    // Set on the local model only; the value the server gets comes from the report
                    // type below.
                    toolsModeltapped.ToolUserReportTypeID = 3;
                    // Unlike the other reports, this one is sent without a location lookup.
                    MulipleToolReportModel model = new MulipleToolReportModel
                    {
                        CreatedBy = Settings.UserID,
                        DeviceAssetsIDs = new List<int>() { toolsModeltapped.Deviceasset_idx },
                        ReportType = BullentinIdentifier.Found
                    };

                    var response = await ApiCall.MulipleToolReportApi(model);

                    if (response.ErrorCode == 0)
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(AppResources.confirmedyourtoolhasbeenfound, AppResources.Alert, AppResources.OK);

                        // The spinner shows again while the page navigates back; the HideLoading
                        // after the try clears it.
                        UserDialogs.Instance.ShowLoading();
                        await PageNavigation.GoBackAsync();
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(response.ErrorMessage, AppResources.Alert, AppResources.OK);
                    }
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new ListPopup(AppResources.ReportType, keywordReportList, async (x) =>
                    {
                        ExecuteSendreportCommand(x);
                    }), true);
                }

            }

            catch (Exception ex)
            {

            }
            UserDialogs.Instance.HideLoading();
        }
        public int DeviceIdx
        {
            get { return _DeviceIdx; }
            set { SetProperty(ref _DeviceIdx, value); }
        }
        /// <summary>
        /// Copies the incoming tool into the bound properties. A tapped registered tool also gets
        /// the delete button, the image and receipt URLs and the report-button text; an untapped or
        /// absent "Toolsmodel" falls back to the "model" parameter holding image bytes. An empty
        /// parameter set leaves the constructor defaults untouched.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.Count != 0)
            {
                // The `as` cast gives null when the value is not a ToolsModel, which selects the
                // fallback branch below.
                toolsModeltapped = parameters["Toolsmodel"] as ToolsModel;
                toolsModel = parameters["model"] as ToolsModel;
                try
                {
                    if (toolsModeltapped != null)
                    {
                        if (toolsModeltapped.Tapped)
                        {
                            ToolType = toolsModeltapped.Keyword;
                            Maker = toolsModeltapped.Maker;
                            SerialNumber = toolsModeltapped.SerialNumber;
                            Description = toolsModeltapped.description;
                            Model = toolsModeltapped.ModelNumber;
                            ImageUrl = toolsModeltapped.ImageUrl;
                            DeviceIdx = toolsModeltapped.Deviceasset_idx;
                            UniqueId = toolsModeltapped.UniqueIdentification;
                            // Guarded because ReceiptImageType is nullable; a null leaves the
                            // previous value, 0 by default.
                            if (toolsModeltapped.ReceiptImageType != null)
                            {
                                ReceiptImageType = toolsModeltapped.ReceiptImageType.Value;
                            }
                            DeleteBtn = true;
                            ReceiptImageUrl = toolsModeltapped.ReceiptImageUrl;
                            receiptAvailable = toolsModeltapped.IsReceiptAvailable;
                            // Both codes 1 and 2 mean the tool is reported lost or stolen, so the
                            // button offers to mark it found.
                            if (toolsModeltapped.LostOrStolen == 1 || toolsModeltapped.LostOrStolen == 2)
                            {
                                Report = AppResources.Found;
                            }
                            else
                            {
                                Report = AppResources.Report;
                            }
                        }
                        else
                        {
                            ToolType = toolsModel.Keyword;
                            Maker = toolsModel.Maker;
                            SerialNumber = toolsModel.SerialNumber;
                            Description = toolsModel.description;
                            Model = toolsModel.ModelNumber;
                            DeviceImage = toolsModel.Deviceimage;
                            ImageString = toolsModel.ImageString;
                            RecieptImageString = toolsModel.RecieptImageString;
                            DeviceImagereceipt = toolsModel.Receiptimage;
                            UniqueId = toolsModel.UniqueIdentification;
                            // The nullable value is read without a check, so a null here throws
                            // and the catch skips the assignments that follow.
                            ReceiptImageType = toolsModel.ReceiptImageType.Value;
                            DeleteBtn = false;
                        }
                    }
                    else
                    {
                        ToolType = toolsModel.Keyword;
                        Maker = toolsModel.Maker;
                        SerialNumber = toolsModel.SerialNumber;
                        Description = toolsModel.description;
                        Model = toolsModel.ModelNumber;
                        ImageString = toolsModel.ImageString;
                        RecieptImageString = toolsModel.RecieptImageString;
                        DeviceImage = toolsModel.Deviceimage;
                        DeviceImagereceipt = toolsModel.Receiptimage;
                        UniqueId = toolsModel.UniqueIdentification;
                        ReceiptImageType = toolsModel.ReceiptImageType.Value;
                        DeleteBtn = false;
                    }
                }

                catch (Exception ex)
                {

                }
            }
        }



        /// <summary>
        /// Command backing fields are created lazily by their properties' null-coalescing getters,
        /// so each command object is built once.
        /// </summary>
        private DelegateCommand _ReportCommand, _ToolTypeClicked, _DeleteCommand, _CancelCommand, _ScannerCommand, _EyeCommand, _ReviewCommand;
        private int _DeviceIdx;
        private Prism.Commands.DelegateCommand<string> _SoldCommand;
        private ObservableCollection<KeywordModel> _KeywordList, keywordReportList, keywordOwnerList;
        public Prism.Commands.DelegateCommand<string> SoldCommand => _SoldCommand ?? (_SoldCommand = new Prism.Commands.DelegateCommand<string>(ExecuteSoldCommand));

        public ObservableCollection<KeywordModel> KeywordOwnerList
        {
            get { return keywordOwnerList; }
            set { SetProperty(ref keywordOwnerList, value); }
        }

        /// <summary>
        /// Handles an owner action chosen by its text. DeleteTool runs the normal delete flow with
        /// its confirmation; any other text opens the ownership-transfer popup.
        /// </summary>
        private async void ExecuteSoldCommand(string data)
        {
            try
            {
                if (data == AppResources.DeleteTool)
                {
                    ExecuteDeleteCommand();
                    return;
                }
                await PopupNavigation.Instance.PushAsync(new TransferOwnershipPopup(async (x) =>
               {
                   // The popup only supplies the recipient details; the tool id comes from the
                   // tapped model.
                   x.Deviceasset_idx = toolsModeltapped.Deviceasset_idx;
                   var response = await ApiCall.EmailForTransferOwnershipApi(x);
                   // Success is read from Data equal to 1, not from ErrorCode; other values show
                   // the server's error message.
                   if (response.Data == 1)
                   {
                       UserDialogs.Instance.HideLoading();
                       await UserDialogs.Instance.AlertAsync(AppResources.transferredsuccessfully, AppResources.Alert, AppResources.OK);
                       await PageNavigation.GoBackAsync();
                   }
                   else
                   {
                       UserDialogs.Instance.HideLoading();
                       await UserDialogs.Instance.AlertAsync(response.ErrorMessage, AppResources.Alert, AppResources.OK);

                   }
               }), true);
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Loads the tool-type keywords into KeywordList. The fetch is queued on the main thread,
        /// so HideLoading below runs right after queuing, before the data arrives.
        /// </summary>
        private void KeyWordData()
        {
            UserDialogs.Instance.ShowLoading();
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    KeywordList = (await ApiCall.ToolEquipmentKeyword()).Data;

                });
            }
            catch (Exception ex)
            {
            }
            UserDialogs.Instance.HideLoading();
        }



        /// <summary>
        /// Builds the fixed choice lists in AppResources text, so the comparisons elsewhere rely on
        /// the same translated strings.
        /// </summary>
        public ToolsDetailsViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService) : base(navigationService, pageDialogService, dialogService)
        {
            Title = AppResources.ToolDetails;
            _pageDialogService = pageDialogService;
            toolsModeltapped = new ToolsModel();
            toolsModel = new ToolsModel();
            // The values 1 and 2 are not read; ExecuteSoldCommand decides by text.
            keywordOwnerList = new ObservableCollection<KeywordModel>()
            {
                new KeywordModel{ Text= AppResources.TransferOwnership,Value=1},
                new KeywordModel{ Text=AppResources.DeleteTool,Value=2}
            };
           
            // These values are cast to BullentinIdentifier when a report is sent, and 4 triggers
            // the Sold branch instead.
            KeywordReportList = new ObservableCollection<KeywordModel>()
            {
               new KeywordModel{ Text= AppResources.Lost,Value=1},
                new KeywordModel{ Text=AppResources.Stolen,Value=2},
                   new KeywordModel{ Text=AppResources.Sold,Value=4}

            };
            // Set to an empty list first so the popup has a collection to bind to before
            // KeyWordData fills it.
            KeywordList = new ObservableCollection<KeywordModel>();
            KeyWordData();
        }
    }
}
