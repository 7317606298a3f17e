/*
 * Drives the tools list screen. It loads the user's tools from the API on arrival, adds a tool
 * from a photo, opens a tool's details, deletes or reports several ticked tools as lost or stolen,
 * and opens a PDF of the tools in the browser. Actions that change the list fetch the first page
 * again through ApiCall.GetToolsDetailsApi and pass it to Data, which replaces ImageList. Ticked
 * tools are held in ReportListData and counted in CheckboxItem, both fed from outside through
 * ReportList. The delete and report paths copy their IDs into the shared mulipleToolReportModel
 * before each API call.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using ToolRegister.Model;
using Xamarin.Forms;
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Pages;
using ToolRegister.Popups;
using ToolRegister.ServiceConfiguration;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using System.Linq;
using ToolRegister.Helpers;
using ToolRegister.Resources;
using ToolRegister.Views;

namespace ToolRegister.ViewModels
{
    public class ToolsAndEquipmentViewModel : ViewModelBase
    {
        private bool _tOOLTIP;
        public bool TOOLTIP
        {
            get { return _tOOLTIP; }
            set { SetProperty(ref _tOOLTIP, value); }
        }
        /// <summary>
        /// Set by CloseDialogCallback from whether the closed dialog's parameters held an
        /// "accepted" key, stored as the string form of a bool; DeleteMultiple tests it before
        /// deleting.
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// Records the popup choice when adding a tool: 1 for "img", 2 for "receipt", 3 for any
        /// other value. It is cast to byte into ToolsModel.ReceiptImageType.
        /// </summary>
        public int ReceiptImageType { get; set; }
        private string _AwaitResult;

        /// <summary>
        /// Status text for the list: OnNavigatedTo sets the please-wait or the no-tools resource,
        /// and a delete whose reload finds no tools sets the no-tools text.
        /// </summary>
        public string AwaitResult
        {
            get { return _AwaitResult; }
            set { SetProperty(ref _AwaitResult, value); }
        }

        #region Public Properties
        public DelegateCommand ShowDialogCommand { get; set; }


        private DelegateCommand _AddCommand;
        /// <summary>
        /// Built on first read and reused afterwards, so every binding gets the same command
        /// instance.
        /// </summary>
        public DelegateCommand AddCommand =>
            _AddCommand ?? (_AddCommand = new DelegateCommand(ExecuteAddCommand));


        /// <summary>
        /// Second picture taken inside the popup callback. It has to be a field because
        /// sendToToolDetailPage reads it rather than taking it as an argument.
        /// </summary>
        Tuple<byte[], string> Imagebytereceipt;
        /// <summary>
        /// Reads the tool limit from preferences, defaulting to 0, and sends the user to
        /// PaymentPage once the list holds that many tools or more. Example: a limit of 5 with 5
        /// listed tools blocks the add. With no stored value the limit is 0, so the add is blocked
        /// whatever the list holds.
        /// </summary>
        async void ExecuteAddCommand()
        {
            TotalTools = Xamarin.Essentials.Preferences.Get("TotalTools", 0);
            Console.WriteLine("TotalTools??="+ TotalTools.ToString());
            if (ImageList != null && ImageList.Count >= TotalTools)
            {
                await UserDialogs.Instance.AlertAsync(AppResources.upgradeyoursubscription, AppResources.Alert, AppResources.OK);
                await PageNavigation.NavigateAsync("PaymentPage");
                return;
            }
            // Captures the tool's own picture first. A null result means nothing was captured, and
            // the method stops before the popup opens.
            Tuple<byte[], string> e = await Helpers.CommanHelper.GetPicturefromCameraServicewithImage();

            Tuple<byte[], string> Imagebyte = e;
            if (Imagebyte == null)
                return;
            // The popup returns the user's choice as a string. "img" and "receipt" each take a
            // second picture into Imagebytereceipt before navigating, and any other value
            // navigates with the tool picture only. The final true is the popup's animate flag.
            await PopupNavigation.Instance.PushAsync(new AddToolPopup(async action =>
            {
                if(action== "img")
                {
                    ReceiptImageType = 1;
                    // If this capture returns null, the null-conditional reads in
                    // sendToToolDetailPage leave the model's receipt fields null.
                    Imagebytereceipt = await Helpers.CommanHelper.GetPicturefromCameraServicewithImage();
                    sendToToolDetailPage(Imagebyte);
                }
                else if (action == "receipt")
                {
                    ReceiptImageType = 2;
                    Imagebytereceipt = await Helpers.CommanHelper.GetPicturefromCameraServicewithImage();
                    sendToToolDetailPage(Imagebyte);
                }
                else
                {
                    ReceiptImageType = 3;
                    sendToToolDetailPage(Imagebyte);
                }

            }), true);
        }

        /// <summary>
        /// Packs the tool picture, the optional second picture and their strings into a new
        /// ToolsModel and passes it to ToolsDetails under the "model" key. ExecuteImageCommand
        /// passes an existing tool under "Toolsmodel" instead.
        /// </summary>
        private async void sendToToolDetailPage(Tuple<byte[], string> Imagebyte)
        {
            try
            {
                ToolsModel toolsModel = new ToolsModel()
                {
                    Deviceimage = Imagebyte?.Item1,
                    Receiptimage = Imagebytereceipt?.Item1,
                    ImageString = Imagebyte?.Item2,
                    RecieptImageString = Imagebytereceipt?.Item2,
                    ReceiptImageType = (byte)ReceiptImageType
                };
                // Cleared before navigating, so a later add that skips the second picture does not
                // reuse the previous one.
                Imagebytereceipt = null;
                 var parameters = new NavigationParameters
                 {
                        { "model",toolsModel}

                 };
                await PageNavigation.NavigateAsync(nameof(ToolsDetails), parameters);
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        /// <summary>
        /// Tools shown on the page. Data and SendreportCommand replace the whole collection rather
        /// than editing it, and ExecuteAddCommand compares its Count with TotalTools.
        /// </summary>
        private ObservableCollection<ToolsModel> _ImageList;
        public ObservableCollection<ToolsModel> ImageList
        {
            get { return _ImageList; }
            set { SetProperty(ref _ImageList, value); }
        }

        private ObservableCollection<ToolsModel> _SelectedImage;
        public ObservableCollection<ToolsModel> SelectedImage
        {
            get
            {
                return _SelectedImage;
            }
            set
            { SetProperty(ref _SelectedImage, value); }
        }
        IPageDialogService _pageDialogService;
        IDialogService _dialogService;

        /// <summary>
        /// Both tool collections start empty, so the count checks in the add and delete commands
        /// have a list to read. The report choices are built here with Value 1 for lost and 2 for
        /// stolen, and SendreportCommand maps these values to the report type.
        /// </summary>
        public ToolsAndEquipmentViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService
            )
            : base(navigationService, pageDialogService, dialogService)
        {
            Title = Resources.AppResources.Toolsandequipment;
            _pageDialogService = pageDialogService;
            _dialogService = dialogService;
            ImageList = new ObservableCollection<ToolsModel>();
            ReportListData = new ObservableCollection<ToolsModel>();
            mulipleToolReportModel = new MulipleToolReportModel();

            KeywordReportList = new ObservableCollection<KeywordModel>
            {
                new KeywordModel
                {
                    Text = Resources.AppResources.Lost,
                    Value=1
                },
                new KeywordModel
                {
                    Text = Resources.AppResources.Stolen,
                    Value=2
                },
            };
        }



        private void CloseDialogCallback(IDialogResult obj)
        {

            // ContainsKey yields a bool, so Result holds that bool's text, not a value taken from
            // the dialog.
            Result = obj.Parameters.ContainsKey("accepted").ToString();
            string res = obj.Parameters.ContainsKey("Rejected").ToString();

        }
        /// <summary>
        /// Close callback for the success dialog in DeleteMultiple; it does nothing when the dialog
        /// closes.
        /// </summary>
        private async void AlertDialog(IDialogResult obj)
        {
        }


        /// <summary>
        /// Shared request for both the delete and the report calls. Each path rebuilds
        /// DeviceAssetsIDs from ReportListData. SendreportCommand adds location, report type and
        /// creator on top of the IDs set by ExecuteSaveMultipleToolCommand.
        /// </summary>
        MulipleToolReportModel mulipleToolReportModel;
        /// <summary>
        /// When Result contains "true", sends the IDs of every ticked tool in one delete request.
        /// It reports success through the dialog service, then reloads the first 20 tools into
        /// Data.
        /// </summary>
        async void DeleteMultiple()
        {

            if (Result.Contains("true"))
            {
                UserDialogs.Instance.ShowLoading();
                mulipleToolReportModel.DeviceAssetsIDs = new List<int>();
                foreach (var item in ReportListData)
                {
                    mulipleToolReportModel.DeviceAssetsIDs.Add(item.Deviceasset_idx);
                }
                var data = await ApiCall.DeleteMutipleTool(mulipleToolReportModel);
                if (data.ErrorCode == 0)
                {
                    ReportListData.Clear();
                    UserDialogs.Instance.HideLoading();
                    DialogParameters Parameters = new DialogParameters
                    {
                        {Resources.AppResources.Alert,Resources.AppResources.Tooldeletedsuccessfully}
                    };
                    _dialogService.ShowDialog("DialogViewPage", Parameters, AlertDialog);

                    ToolsAndEquipment.check = 0;
                    IsButtonStacklayout = false;
                    UserDialogs.Instance.ShowLoading();


                    // Reloads page 0 with 20 records per page. OnNavigatedTo loads 50, so the list
                    // after this reload can be shorter than the one shown on arrival.
                    var obj = new ToolsSentDetailsModel()
                    {
                        RecordPerPage = 20,
                        PageIndex = 0
                    };

                    var res = await ApiCall.GetToolsDetailsApi(obj);
                    if (res.ErrorCode == 0)
                    {
                        Data(res.Data);

                        if (res.Data.Count == 0)
                        {
                            ToolsAndEquipment.check = 0;
                            IsButtonStacklayout = false;
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(res.ErrorMessage, Resources.AppResources.Alert, Resources.AppResources.OK);
                    }

                    UserDialogs.Instance.HideLoading();
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(Resources.AppResources.Toolnotdeleted, Resources.AppResources.Alert, Resources.AppResources.OK);
                    ToolsAndEquipment.check = 0;
                }
                UserDialogs.Instance.HideLoading();
            }
        }
        /// <summary>
        /// Reports the tools already placed in mulipleToolReportModel.DeviceAssetsIDs at the
        /// device's current position. With no location it resets num2 to 0 and returns without
        /// sending. Value 1 maps to Lost and any other value to Stolen.
        /// </summary>
        private async void SendreportCommand(KeywordModel keywordModel)
        {
            UserDialogs.Instance.ShowLoading();
            try
            {
                Tuple<decimal, decimal> locations = await CommanHelper.GetLocationService();
                if (locations == null)
                {
                    num2 = 0;
                    UserDialogs.Instance.HideLoading();
                    return;
                }


                mulipleToolReportModel.Latitude = locations.Item1;

                mulipleToolReportModel.Longitude = locations.Item2;

                if (keywordModel.Value == 1)
                {
                    mulipleToolReportModel.ReportType = BullentinIdentifier.Lost;
                }
                else
                {
                    mulipleToolReportModel.ReportType = BullentinIdentifier.Stolen;

                }
               
                // The report is credited to the signed-in user from Settings.
                mulipleToolReportModel.CreatedBy = Settings.UserID;
                var response = await ApiCall.MulipleToolReportApi(mulipleToolReportModel);
                if (response.ErrorCode == 0)
                {
                    // The message is chosen by the entry's Value, 2 Stolen and 1 Lost, as the display
                    // Text is translated. Only the stolen message adds the notification sentence.
                    if (keywordModel.Value == 2)
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync($"“{AppResources.reportedyourtool}{keywordModel.Text.ToLower()}. {AppResources.ItwilnowappearonDodgy}. {AppResources.notificationhasbeensent}”", AppResources.Alert, AppResources.OK);
                    }
                    else if(response.ErrorMessage.ToLower().Trim()== "internal server error")
                    {
                        if (keywordModel.Value == 2)
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync($"“{AppResources.reportedyourtool}{keywordModel.Text.ToLower()}. {AppResources.ItwilnowappearonDodgy}. {AppResources.notificationhasbeensent}”", AppResources.Alert, AppResources.OK);
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync($"“{AppResources.reportedyourtool}{keywordModel.Text.ToLower()}. {AppResources.ItwilnowappearonDodgy}”", AppResources.Alert, AppResources.OK);

                        }
                        await PageNavigation.GoBackAsync();
                    }
                    else if (keywordModel.Value == 1)
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync($"“{AppResources.reportedyourtool}{keywordModel.Text.ToLower()}. {AppResources.ItwilnowappearonDodgy}”", AppResources.Alert, AppResources.OK);

                    }
                    // After any successful report, page 0 of 20 tools is fetched again.
                    var obj = new ToolsSentDetailsModel()
                    {
                        RecordPerPage = 20,
                        PageIndex = 0
                    };

                    var res1 = await ApiCall.GetToolsDetailsApi(obj);
                    if (res1.ErrorCode == 0)
                    {
                        if (res1.Data != null)
                        {
                            // The list is replaced first, then the navigation stack is
                            // rebuilt to this page.
                            ImageList = res1.Data;
                            await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/ToolsAndEquipment");
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(res1.ErrorMessage, Resources.AppResources.Alert, Resources.AppResources.OK);
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(response.ErrorMessage, Resources.AppResources.Alert, Resources.AppResources.OK);
                }
            }
            catch (Exception e)
            {
               
            }
            // Sits after the try/catch, so the loading indicator is hidden on the normal path and
            // after a caught exception.
            UserDialogs.Instance.HideLoading();
        }
        private bool isReportBtn;

        public bool IsReportBtn
        {
            get { return isReportBtn; }
            set { SetProperty(ref isReportBtn, value); }
        }

        /// <summary>
        /// num2 becomes 1 once ExecuteSaveMultipleToolCommand has queued a reportable tool.
        /// SendreportCommand resets it to 0 when no location is available.
        /// </summary>
        public int num, num2;
        private DelegateCommand _DeleteMultipleToolCommand;
        public DelegateCommand DeleteMultipleToolCommand =>
            _DeleteMultipleToolCommand ?? (_DeleteMultipleToolCommand = new DelegateCommand(ExecuteDeleteMultipleToolCommand));



        /// <summary>
        /// Asks for confirmation, then deletes all ticked tools in one request; an empty selection
        /// does nothing. On success it clears the selection, resets CheckboxItem to 0 and reloads
        /// page 0 of 20 tools. An empty reload sets AwaitResult to the no-tools text.
        /// </summary>
        async void ExecuteDeleteMultipleToolCommand()
        {
            try
            {
                if (ReportListData.Count > 0)
                {
                    if (await UserDialogs.Instance.ConfirmAsync(AppResources.deletethesetools, AppResources.Alert, AppResources.Yes, AppResources.No))
                    {
                        UserDialogs.Instance.ShowLoading();
                        mulipleToolReportModel.DeviceAssetsIDs = new List<int>();
                        foreach (var item in ReportListData)
                        {
                            mulipleToolReportModel.DeviceAssetsIDs.Add(item.Deviceasset_idx);
                        }
                        var response = await ApiCall.DeleteMutipleTool(mulipleToolReportModel);

                        if (response.ErrorCode == 0)
                        {
                            ReportListData.Clear();
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(AppResources.Tooldeletedsuccessfully, AppResources.Alert, AppResources.OK);
                            ToolsAndEquipment.check = 0;
                            IsButtonStacklayout = false;
                            CheckboxItem = 0;
                            UserDialogs.Instance.ShowLoading();


                            var obj = new ToolsSentDetailsModel()
                            {
                                RecordPerPage = 20,
                                PageIndex = 0
                            };

                            var res = await ApiCall.GetToolsDetailsApi(obj);
                            if (res.ErrorCode == 0)
                            {
                                Data(res.Data);

                                if (res.Data.Count == 0)
                                {
                                    ToolsAndEquipment.check = 0;
                                    IsButtonStacklayout = false;
                                    AwaitResult = Resources.AppResources.NoToolsAdded;
                                }
                            }
                            else
                            {
                                UserDialogs.Instance.Alert(res.ErrorMessage, Resources.AppResources.Alert, Resources.AppResources.OK);
                            }

                            UserDialogs.Instance.HideLoading();
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(Resources.AppResources.Toolnotdeleted, Resources.AppResources.Alert, Resources.AppResources.OK);
                            ToolsAndEquipment.check = 0;
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                }

            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            // Reached on every path, including a declined confirmation or an empty selection, so
            // the loading indicator is never left showing.
            UserDialogs.Instance.HideLoading();
        }
        private DelegateCommand _SaveMultipleToolCommand;
        public DelegateCommand SaveMultipleToolCommand =>
            _SaveMultipleToolCommand ?? (_SaveMultipleToolCommand = new DelegateCommand(ExecuteSaveMultipleToolCommand));

        /// <summary>
        /// Checks that every ticked tool can be reported: a null ToolUserReportTypeID becomes 0,
        /// and only 0 or 3 pass. The first tool with another value stops the method with an
        /// already-reported alert. If at least one tool passed, the report-type popup opens and the
        /// chosen entry goes to SendreportCommand. Example: types null, 3, 1 queue the first two
        /// IDs, then the third stops the method before the popup.
        /// </summary>
        async void ExecuteSaveMultipleToolCommand()
        {
            mulipleToolReportModel.DeviceAssetsIDs = new List<int>();
            num2 = 0;
            foreach (var item in ReportListData)
            {
                // The null is replaced on the tool object itself, not only for this test.
                item.ToolUserReportTypeID = item.ToolUserReportTypeID ?? 0;
                if ((item.ToolUserReportTypeID == 0) || (item.ToolUserReportTypeID == 3))
                {
                    mulipleToolReportModel.DeviceAssetsIDs.Add(item.Deviceasset_idx);
                    num2 = 1;
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(AppResources.alreadybeenreported, AppResources.Alert, AppResources.OK);
                    UserDialogs.Instance.HideLoading();
                    return;
                }

            }
            if (num2 == 1)
            {
                await PopupNavigation.Instance.PushAsync(new ListPopup(AppResources.ReportType,keywordReportList, async action =>
                {
                    SendreportCommand(action);
                }), true);
            }
        }

        /// <summary>
        /// The lost and stolen choices built in the constructor, shown by the report-type popup.
        /// </summary>
        private ObservableCollection<KeywordModel> keywordReportList;

        public ObservableCollection<KeywordModel> KeywordReportList
        {
            get { return keywordReportList; }
            set { SetProperty(ref keywordReportList, value); }
        }




        private DelegateCommand<ToolsModel> _ImageCommand;
        public DelegateCommand<ToolsModel> ImageCommand =>
            _ImageCommand ?? (_ImageCommand = new DelegateCommand<ToolsModel>(ExecuteImageCommand));

        /// <summary>
        /// The command is typed for ToolsModel, so the cast gives the tapped tool. A tool with
        /// IsEnable set offers the subscription purchase, opens PaymentPage if the user accepts,
        /// and then stops.
        /// </summary>
        async void ExecuteImageCommand(object obj)
        {
            var item = obj as ToolsModel;
           
            if (item.IsEnable)
            {

                if (await UserDialogs.Instance.ConfirmAsync(AppResources.toolupgradeyoursubscription, AppResources.Alert, AppResources.Purchase , AppResources.Cancel))
                {
                    await PageNavigation.NavigateAsync("PaymentPage");
                }
                return;
            }

            // With no ticked tools, a tap marks the tool as Tapped and opens ToolsDetails for it.
            // While any tools are ticked, a tap toggles the tool's IsCheckBox instead. This method
            // does not change CheckboxItem itself.
            if (CheckboxItem==0)
            {
                item.Tapped = true;
                var parameters = new NavigationParameters
                {
                    { "Toolsmodel",item }
                };
                await PageNavigation.NavigateAsync(nameof(ToolsDetails), parameters);
                return;
                

            }
            else
            {
                if (item.IsCheckBox)
                {
                    item.IsCheckBox = false;
                    
                    return;
                }
                else
                {
                    item.IsCheckBox = true;
                    return;
                    

                }
            }


        }

        private DelegateCommand _pdfCommand;
        public DelegateCommand PdfCommand =>
            _pdfCommand ?? (_pdfCommand = new DelegateCommand(ExecutePdfCommand));



        /// <summary>
        /// Holds the last PDF URL opened. Being static, it is shared by every instance of this view
        /// model.
        /// </summary>
        public static string res;
        /// <summary>
        /// Opens the tools PDF in the browser only after storage-write permission is granted. The
        /// URL joins Constants.ImageUrl with the user id, the access token passed through
        /// EncryptString.Encrypt, and the user name as query values.
        /// </summary>
        async void ExecutePdfCommand()
        {
            UserDialogs.Instance.ShowLoading();
            try
            {
                var status = await CommanHelper.CheckAndRequestPermissionAsync(new Permissions.StorageWrite());
                if (status == PermissionStatus.Granted)
                {

                    string encryptResult = EncryptString.Encrypt(ToolRegister.Helpers.Settings.AccessToken);
                    res = Constants.ImageUrl + "uwatch/common/tooluserpdf?Owneruserid=" + ToolRegister.Helpers.Settings.UserID + "&token=" + encryptResult + "&Username=" + ToolRegister.Helpers.Settings.UserName;
                    await Browser.OpenAsync(res);
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
            catch (Exception ex)
            {
            }
            UserDialogs.Instance.HideLoading();
        }







        /// <summary>
        /// The absolute URI replaces the whole navigation stack with dashboard, navigation page and
        /// the messages page, which opens the pending message.
        /// </summary>
        public async void PushToMessage()
        {
            await PageNavigation.NavigateAsync("/DashBoardPage/NavigationPage/Messages");
        }
        /// <summary>
        /// Replaces ImageList with the given collection object itself. A null list leaves the tools
        /// currently on screen in place.
        /// </summary>
        public void Data(ObservableCollection<ToolsModel> toolsList)
        {
            if (toolsList != null)
            {
                ImageList = toolsList;
            }


        }

        private bool _IsMembership;

        public bool IsMembership
        {
            get { return _IsMembership; }
            set { SetProperty(ref _IsMembership, value); }
        }


        private bool _IsButtonStacklayout;

        /// <summary>
        /// Set to false after each successful delete, and again when the reload that follows finds
        /// no tools.
        /// </summary>
        public bool IsButtonStacklayout
        {
            get { return _IsButtonStacklayout; }
            set { SetProperty(ref _IsButtonStacklayout, value); }
        }

        private ObservableCollection<ToolsModel> reportListData;

        /// <summary>
        /// Ticked tools. The delete and report commands read IDs and report types from it, and
        /// ReportList replaces it with the caller's collection.
        /// </summary>
        public ObservableCollection<ToolsModel> ReportListData
        {
            get { return reportListData; }
            set { SetProperty(ref reportListData, value); }
        }

        public int CheckboxItem { get; set; }
        /// <summary>
        /// Called from outside with the current ticked list and whether the latest change was a
        /// tick. CheckboxItem goes up by one for a tick and down by one for an untick; for example,
        /// tick, tick, untick gives 1. A null list changes neither the count nor ReportListData.
        /// </summary>
        public void ReportList(ObservableCollection<ToolsModel> toolsList, bool checkeditem)
        {
            if (toolsList != null)
            {
                if (checkeditem)
                {
                    CheckboxItem += 1;
                }

                else
                {
                    CheckboxItem -= 1;
                }

                ReportListData = toolsList;


            }


        }

        /// <summary>
        /// Tool limit read from preferences by ExecuteAddCommand.
        /// </summary>
        public int TotalTools { get; set; }
        /// <summary>
        /// Runs on each arrival. It resets check, loads page 0 with 50 records and sets AwaitResult
        /// by whether any tools came back, then hands them to Data. On an API error code the
        /// message is shown and the current list kept.
        /// </summary>
        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                ToolsAndEquipment.check = 0;
                UserDialogs.Instance.HideLoading();

                var obj = new ToolsSentDetailsModel()
                {
                    RecordPerPage = 50,
                    PageIndex = 0
                };

                var res = await ApiCall.GetToolsDetailsApi(obj);

                if (res.ErrorCode == 0)
                {
                    if (res.Data.Count > 0)
                    {
                        AwaitResult = Resources.AppResources.Pleasewait;
                    }
                    else
                    {
                        AwaitResult = Resources.AppResources.NoToolsAdded;
                    }
                    Data(res.Data);
                }
                else
                {
                    UserDialogs.Instance.Alert(res.ErrorMessage, Resources.AppResources.Alert, Resources.AppResources.OK);
                }


                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
        }
    }
}
