/*
 * Drives a two-tab messages screen with an inbox list and a sent list, each fetched from
 * ApiCall.GetInboxOutBoxmessageList in pages of 20 and bound to ObservableCollections. Tab
 * commands swap which list is visible, swap the two tab colors and reset the matching page
 * counter, and the LoadMore methods append later pages. Tapping an item copies its fields into
 * shared display properties and turns on one of several overlay flags, which CloseClicked and
 * CloseClickedImage turn off. The inbox field records which tab the last tap came from, and
 * DeleteCommand relies on it together with InnMailModel or SentMailModel, so an item must be
 * tapped before it can be deleted. OnNavigatedTo starts each visit by loading the first inbox page
 * through Calldata.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ToolRegister.Helpers;
using ToolRegister.Model;
using ToolRegister.ServiceConfiguration;
using ToolRegister.ViewModels;
using ToolRegister.Views;
using Xamarin.Forms;
using static ToolRegister.Helpers.Settings;

namespace ToolRegister.ViewModels
{
    /// <summary>
    /// Holds one set of display properties shared by both tabs, so a sent tap overwrites the Body,
    /// TitleName, From, Date and location left by an inbox tap, and the other way round.
    /// </summary>
    public class MessagesViewModel : ViewModelBase
    {
        IPageDialogService _pageDialogService;
        #region Properties and commands
        private string name;
        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }
        private string mobile;
        public string Mobile
        {
            get { return mobile; }
            set { SetProperty(ref mobile, value); }
        }
        /// <summary>
        /// Cleared by CloseClickedImage together with IsContentViewOutBoxLost.
        /// </summary>
        private bool isContentViewImage;
        public bool IsContentViewImage
        {
            get { return isContentViewImage; }
            set { SetProperty(ref isContentViewImage, value); }
        }

        private string note;
        public string Note
        {
            get { return note; }
            set { SetProperty(ref note, value); }
        }
        private string dateLost;
        public string DateLost
        {
            get { return dateLost; }
            set { SetProperty(ref dateLost, value); }
        }
        /// <summary>
        /// Turned on only after a type 1 inbox item's contact details load, and turned off by
        /// CloseClicked, by a successful inbox delete and by the push path of
        /// ExecuteItemTappedInbox.
        /// </summary>
        private bool isContentViewLost;
        public bool IsContentViewLost
        {
            get { return isContentViewLost; }
            set { SetProperty(ref isContentViewLost, value); }
        }
        /// <summary>
        /// Shared by both tabs, so it describes whichever list was loaded or checked last, not
        /// necessarily the visible one.
        /// </summary>
        private bool nodata;
        public Boolean Nodata
        {
            get { return nodata; }
            set
            {
                SetProperty(ref nodata, value);
            }
        }
        /// <summary>
        /// InboxColor and OutBoxColor are set as a pair to the same two colors, and the tab
        /// commands swap them, so exactly one tab shows the active color.
        /// </summary>
        private Color inboxColor;
        public Color InboxColor
        {
            get
            {
                return inboxColor;
            }
            set
            {
                SetProperty(ref inboxColor, value);
            }
        }

        Color outBoxColor;
        public Color OutBoxColor
        {
            get
            {
                return outBoxColor;
            }
            set
            {
                SetProperty(ref outBoxColor, value);
            }
        }

        private bool isVisibleInBoxList;
        public bool IsVisibleInBoxList
        {
            get
            {
                return isVisibleInBoxList;
            }
            set
            {
                SetProperty(ref isVisibleInBoxList, value);

            }
        }
        private bool isVisibleOutBoxList;
        public bool IsVisibleOutBoxList
        {
            get { return isVisibleOutBoxList; }
            set
            {
                SetProperty(ref isVisibleOutBoxList, value);

            }
        }
        /// <summary>
        /// Turned on by ImageLostViewCommand and turned off only by CloseClickedImage.
        /// </summary>
        private bool isContentViewOutBoxLost;
        public bool IsContentViewOutBoxLost
        {
            get { return isContentViewOutBoxLost; }
            set { SetProperty(ref isContentViewOutBoxLost, value); }
        }
        /// <summary>
        /// Replaced as a whole by Calldata on every successful first-page load, and appended to by
        /// InboxLoadMore.
        /// </summary>
        private ObservableCollection<InMailModel> inboxListData;
        public ObservableCollection<InMailModel> InboxListData
        {
            get { return inboxListData; }
            set { SetProperty(ref inboxListData, value); }
        }
        /// <summary>
        /// The inbox item the view has selected; ExecuteItemTappedInbox reads it when Messages.push
        /// is 0 and sets it on the push path, and the inbox delete branch uses its MailID.
        /// </summary>
        InMailModel innMailModel;
        public InMailModel InnMailModel
        {
            get { return innMailModel; }
            set { SetProperty(ref innMailModel, value); }
        }

        /// <summary>
        /// Starts on the inbox tab. InboxListData is created empty so the Nodata checks and
        /// InboxLoadMore can use it before the first fetch, while SentListData stays null until an
        /// outbox fetch assigns it.
        /// </summary>
        public MessagesViewModel(INavigationService navigationService, IPageDialogService pageDialogService, Prism.Services.Dialogs.IDialogService dialogService) : base(navigationService, pageDialogService, dialogService)
        {
            this.Title = Resources.AppResources.Messages;
            _pageDialogService = pageDialogService;
            InboxListData = new ObservableCollection<InMailModel>();
            OutBoxColor = Color.FromHex("#6f828f");
            IsVisibleInBoxList = true;
            InboxColor = Color.FromHex("#243d84");
          
            
        }

        private DelegateCommand _GotoLocationCommand;
        public DelegateCommand GotoLocationCommand => _GotoLocationCommand ?? (_GotoLocationCommand = new DelegateCommand(ExecuteGotoLocationCommand));

        /// <summary>
        /// Filled only by an item tap whose latitude and longitude are both non-zero;
        /// GotoLocationCommand opens the platform map at this point.
        /// </summary>
        public double Longitude { get; private set; }
        public double Latitude { get; private set; }
        /// <summary>
        /// If Map.OpenAsync throws for any reason, the exception is swallowed and a not-supported
        /// alert is shown instead.
        /// </summary>
        private async void ExecuteGotoLocationCommand()
        {
            try
            {
                await Xamarin.Essentials.Map.OpenAsync(new Xamarin.Essentials.Location(Latitude, Longitude));
            }
            catch (Exception ex)
            {
                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(Resources.AppResources.Mapisnotsupported, Resources.AppResources.Alert, Resources.AppResources.OK);
            }
        }

     

        private DelegateCommand<string> _imageViewCommand;
        public DelegateCommand<string> ImageViewCommand =>
            _imageViewCommand ?? (_imageViewCommand = new DelegateCommand<string>(async (x) =>
            {
                // The parameter "ImageLostUrl" picks ImageLostUrl; any other value, null included,
                // picks ImageUrl. The chosen source goes to the DodgyGearImage page under the key
                // "MessageImage".
                var ImageMesage = x == "ImageLostUrl" ? ImageLostUrl : ImageUrl;
                await PageNavigation.NavigateAsync("DodgyGearImage", ("MessageImage", ImageMesage));
            }));
        DelegateCommand _imageLostViewCommand;
        public DelegateCommand ImageLostViewCommand =>
            _imageLostViewCommand ?? (_imageLostViewCommand = new DelegateCommand(ExecuteImageOutboxViewCommand));

        /// <summary>
        /// Only raises the outbox image overlay flag; it changes no other overlay.
        /// </summary>
        private void ExecuteImageOutboxViewCommand()
        {
            IsContentViewOutBoxLost = true;
        }

        DelegateCommand _closeClickedImage;
        public DelegateCommand CloseClickedImage =>
            _closeClickedImage ?? (_closeClickedImage = new DelegateCommand(ExecuteCloseClickedImage));

        private void ExecuteCloseClickedImage()
        {
            IsContentViewImage = false;
            IsContentViewOutBoxLost = false;
        }

        


        DelegateCommand _inboxCommand;
        public DelegateCommand InboxCommand =>
            _inboxCommand ?? (_inboxCommand = new DelegateCommand(ExecuteInboxCommand));

        /// <summary>
        /// Switches to the inbox tab. The loading indicator is shown and 100 ms awaited before the
        /// tab state changes.
        /// </summary>
        private async void ExecuteInboxCommand()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading(null);
            await Task.Delay(100);
            try
            {
                // The page counter goes back to 0 so the next InboxLoadMore asks for page 1 of the
                // fresh list.
                PageNumberInbox = 0;
                InboxColor = Color.FromHex("#243d84");
                OutBoxColor = Color.FromHex("#6f828f");
                IsVisibleInBoxList = true;
                IsVisibleOutBoxList = false;
                // Nodata is first set from the list held now, and Calldata later sets it again
                // from the server result once that arrives.
                if (InboxListData != null)
                {
                    if (InboxListData.Count == 0)
                    {
                        Nodata = true;
                      
                    }
                    else
                    {
                        Nodata = false;
                    }
                }
                else
                {
                    Nodata = true;
                }
                // Calldata also resets the tab state set above; doing it here as well makes the
                // tab switch show before the fetch.
                Calldata();
            }
            catch (Exception ex)
            {

            }
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        DelegateCommand _outBoxCommand;
        public DelegateCommand OutBoxCommand =>
            _outBoxCommand ?? (_outBoxCommand = new DelegateCommand(ExecuteOutBoxCommand));
        /// <summary>
        /// Null until ExecuteOutBoxCommand gets a non-empty result or Outboxrefresh gets any
        /// successful result.
        /// </summary>
        private ObservableCollection<InMailModel> sentListData;
        public ObservableCollection<InMailModel> SentListData
        {
            get { return sentListData; }
            set { SetProperty(ref sentListData, value); }
        }


        DelegateCommand _DeleteCommand;
        public DelegateCommand DeleteCommand =>
            _DeleteCommand ?? (_DeleteCommand = new DelegateCommand(ExecuteDeleteCommand));

        /// <summary>
        /// Deletes the last tapped message. The inbox value picks the source: 1 means the inbox
        /// item in InnMailModel, and any other value, 0 before any tap included, means
        /// SentMailModel.
        /// </summary>
        private async void ExecuteDeleteCommand()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            try
            {
                if (inbox == 1)
                {
                    // The id sent to the server is the inbox value and the MailID joined as
                    // strings, so inbox 1 and MailID 42 give "142".
                    if ((await ApiCall.DeleteMessage(inbox.ToString() + InnMailModel.MailID.ToString())).ErrorCode == 0)
                    {
                        // The item is removed locally and its overlays closed only when ErrorCode
                        // is 0. Otherwise the list is left unchanged and the user is told.
                        InboxListData.Remove(InboxListData.FirstOrDefault(m => m.MailID == InnMailModel.MailID));
                        IsContentViewLost = false;
                        IsContentView = false;
                        IsContentViewinBox = false;
                    }
                    else
                        Acr.UserDialogs.UserDialogs.Instance.Alert(Resources.AppResources.Somethingwentwrong, Resources.AppResources.Alert, Resources.AppResources.OK);
                }
                else
                {
                    // Same joining with the value a sent tap stores: inbox 2 and MailID 42 give
                    // "242".
                    if ((await ApiCall.DeleteMessage(inbox.ToString() + SentMailModel.MailID.ToString())).ErrorCode == 0)
                    {
                        // Removes by reference, while the inbox branch looks the item up by
                        // MailID, so SentMailModel must be the very object held in SentListData.
                        SentListData.Remove(SentMailModel);
                        IsContentViewOutBox = false;
                        IsContentOutBoxWithOutImage = false;
                    }
                    else
                        Acr.UserDialogs.UserDialogs.Instance.Alert(Resources.AppResources.Somethingwentwrong, Resources.AppResources.Alert, Resources.AppResources.OK);
                }
            }
            catch (Exception ex)
            {

            }
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();

        }
        public int PageNumberSent { get; set; }
        /// <summary>
        /// Appends the next page of sent messages. A failed or non-zero ErrorCode response adds
        /// nothing and shows no message.
        /// </summary>
        public async void OutboxLoadMore()
        {

            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            try
            {
                // PageIndex uses a pre-increment, so after a load at page 0 the first call asks
                // for page 1, the next for page 2. The counter stays advanced whether or not the
                // request succeeds.
                var request = new DeviceNotificationRequest()
                {
                    UserID = Settings.UserID,
                    PageIndex = ++PageNumberSent,
                    RecordPerPage = 20,
                    type = MessageType.SENT,
                };

                var OutmailbooListDataset = await ApiCall.GetInboxOutBoxmessageList(request);
                // Items are added one by one to the existing collection rather than replacing it,
                // so the bound list keeps its current rows and gains the new ones at the end.
                if (OutmailbooListDataset.ErrorCode == 0)
                {
                    foreach (var outbox in OutmailbooListDataset.Data)
                    {
                        SentListData.Add(outbox);
                    }

                }
            }
            catch (Exception ex)
            {
            }
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }
        public int PageNumberInbox { get; set; }
        /// <summary>
        /// Inbox version of OutboxLoadMore, with the same pre-increment and 20-record page size.
        /// PageNumberInbox is reset to 0 by Calldata and ExecuteInboxCommand.
        /// </summary>
        public async void InboxLoadMore()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            try
            {
                var request = new DeviceNotificationRequest()
                {
                    UserID = Settings.UserID,
                    PageIndex = ++PageNumberInbox,
                    RecordPerPage = 20,
                    type = MessageType.INBOX,
                };
                var InBoxListDataset = await ApiCall.GetInboxOutBoxmessageList(request);
                if (InBoxListDataset.ErrorCode == 0)
                {
                    foreach (var inbox in InBoxListDataset.Data)
                    {
                        InboxListData.Add(inbox);
                    }

                }
            }
            catch (Exception ex)
            {
            }
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Reloads the first sent page without a loading indicator. The assignment inside the
        /// initializer resets PageNumberSent to 0 and sends 0 as PageIndex.
        /// </summary>
        public async void Outboxrefresh()
        {
            var request = new DeviceNotificationRequest()
            {
                UserID = Settings.UserID,
                PageIndex = PageNumberSent = 0,
                RecordPerPage = 20,
                type = MessageType.SENT,
            };
            try
            {
                var sentListDataset = await ApiCall.GetInboxOutBoxmessageList(request);

                if (sentListDataset.ErrorCode == 0)
                {
                    // Unlike ExecuteOutBoxCommand, the list is replaced even when the result is
                    // empty, so an empty response clears the rows on screen.
                    SentListData = sentListDataset.Data;
                    if (sentListDataset.Data.Count == 0)
                    {

                        Nodata = true;
                       
                    }
                    else
                    {
                        Nodata = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Switches to the sent tab and loads its first page. The tab state changes before the
        /// loading indicator and the 100 ms delay, so the sent list becomes visible while its data
        /// is still loading.
        /// </summary>
        private async void ExecuteOutBoxCommand()
        {
            IsVisibleInBoxList = false;
            IsVisibleOutBoxList = true;
            OutBoxColor = Color.FromHex("#243d84");
            InboxColor = Color.FromHex("#6f828f");
            PageNumberSent = 0;
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            await Task.Delay(100);
            try
            {
                var request = new DeviceNotificationRequest()
                {
                    UserID = Settings.UserID,
                    PageIndex = PageNumberSent = 0,
                    RecordPerPage = 20,
                    type = MessageType.SENT,
                };

                var sentListDataset = await ApiCall.GetInboxOutBoxmessageList(request);

                if (sentListDataset.ErrorCode == 0)
                {

                    // On an empty result only Nodata is set; SentListData keeps whatever it held
                    // before, including rows from an earlier load.
                    if (sentListDataset.Data.Count == 0)
                    {
                        Nodata = true;
                     
                    }
                    else
                    {
                        Nodata = false;
                        SentListData = sentListDataset.Data;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        private bool iscontentOutBoxWithOutImage;
        public bool IsContentOutBoxWithOutImage
        {
            get { return iscontentOutBoxWithOutImage; }
            set { SetProperty(ref iscontentOutBoxWithOutImage, value); }
        }
        private bool isContentView;
        public bool IsContentView
        {
            get { return isContentView; }
            set { SetProperty(ref isContentView, value); }
        }

        /// <summary>
        /// The lambda awaits the Task-returning ExecuteItemTappedInbox, which is public so other
        /// code can await it too.
        /// </summary>
        DelegateCommand<InMailModel> _ItemTappedInbox;
        public DelegateCommand<InMailModel> ItemTappedInbox =>
            _ItemTappedInbox ?? (_ItemTappedInbox = new DelegateCommand<InMailModel>(async (x) => { await ExecuteItemTappedInbox(x); }));

        private string title;
        public string TitleName
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        private string body;
        public string Body
        {
            get { return body; }
            set { SetProperty(ref body, value); }
        }

        private string from;
        public string From
        {
            get { return from; }
            set { SetProperty(ref from, value); }
        }

        private string date;
        public string Date
        {
            get { return date; }
            set { SetProperty(ref date, value); }
        }
        private ImageSource imageUrl;
        public ImageSource ImageUrl
        {
            get { return imageUrl; }
            set { SetProperty(ref imageUrl, value); }
        }

        private ImageSource imagelostUrl;
        public ImageSource ImageLostUrl
        {
            get { return imagelostUrl; }
            set { SetProperty(ref imagelostUrl, value); }
        }

        private bool isLocation;
        public bool IsLocation
        {
            get { return isLocation; }
            set { SetProperty(ref isLocation, value); }
        }
        /// <summary>
        /// 0 until the first tap, 1 after an inbox tap and 2 after a sent tap; ExecuteDeleteCommand
        /// reads it to pick the list and to build the id.
        /// </summary>
        public int inbox { get; set; }
        public InMailModel PushModel { get; set; }
        /// <summary>
        /// Shows one inbox message. It marks it read, fills the shared display properties and opens
        /// the overlay that its TypeID picks. When Messages.push is not 0 the passed model is
        /// treated as the message to show, and the flag is reset so later taps take the normal
        /// path.
        /// </summary>
        public async Task ExecuteItemTappedInbox(InMailModel inMailModel)
        {

            try
            {

                // Only unread items, and only on the normal path, are marked read locally and
                // reported. ReadMessage is queued on the main thread and not awaited, so the
                // display below goes on without waiting for it.
                if (!inMailModel.IsRead && Messages.push==0)
                {
                    inMailModel.IsRead = true;
                    inMailModel.FrameColor = Color.FromHex("#F0F0F0");

                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await ApiCall.ReadMessage(inMailModel.MailID.ToString());
                    });

                }
                inbox = 1;
                // On the normal path the parameter is replaced by InnMailModel, so the read
                // marking above applied to the tapped item while the rest of the method shows the
                // selected one.
                if (Messages.push == 0)
                {
                    inMailModel = InnMailModel as InMailModel;
                }
                else
                {
                    // Push path: the passed model becomes the selected item, the content overlays
                    // close, the flag goes back to 0 and the inbox list reloads through Calldata.
                    PushModel = new InMailModel();
                    PushModel = inMailModel;
                    InnMailModel = inMailModel;
                    IsContentView = false;
                    IsContentViewLost = false;
                    Messages.push=0;
                    Calldata();
                }
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
                // Null coordinates are written back to the model as 0. A location counts only when
                // both are non-zero, so latitude 51.5 with longitude 0 leaves IsLocation false.
                inMailModel.Latitude = inMailModel.Latitude ?? Convert.ToDecimal(0);
                inMailModel.Longitude = inMailModel.Longitude ?? Convert.ToDecimal(0);
                if (inMailModel.Latitude != 0 && inMailModel.Longitude != 0)
                {
                    Latitude = Convert.ToDouble(inMailModel?.Latitude);
                    Longitude = Convert.ToDouble(inMailModel.Longitude);
                    IsLocation = true;
                }
                else
                    IsLocation = false;

                // Type 4 shows the inbox overlay with ImageLostUrl after a 1000 ms delay. It
                // returns early, so it must hide the loading indicator itself, because the
                // HideLoading call at the end is skipped.
                if ((inMailModel.TypeID) == 4)
                {
                    ImageLostUrl = (ImageSource)inMailModel.ImageLostUrl;
                    await Task.Delay(1000);

                    Body = inMailModel.Body;
                    TitleName = inMailModel.Title;
                    From = inMailModel.From;
                    Date = inMailModel.strSendDate;
                    IsContentViewinBox = true;
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    return;
                }
                else
                {
                    // A null ToolFoundID is stored back on the model as 0.
                    inMailModel.ToolFoundID = inMailModel.ToolFoundID ?? 0;
                // Any type other than 1 and 4 shows the plain content overlay with the message
                // text. Type 1 loads contact details by PrimaryID instead.
                if (inMailModel.TypeID != 1)
                {
                    IsContentView = true;
                        if (inMailModel != null)
                        {
                            Body = inMailModel.Body;
                            TitleName = inMailModel.Title;
                            From = inMailModel.From;
                            Date = inMailModel.strSendDate;
                        }

                    }
                else
                {
                    try
                    {
                            // PrimaryID.Value throws when PrimaryID is null. The inner catch
                            // swallows that and any API failure, so no overlay opens and the
                            // loading indicator is hidden at the end.
                            var MessageDetail = await ApiCall.DetailsToolFoundContactApi(inMailModel.PrimaryID.Value);
                            if (MessageDetail.IsSuccess)
                            {
                                ImageUrl = (ImageSource)"";
                                // The thumbnail address is Constants.ImageUrl followed by a fixed
                                // render path and the ImageUniqueID from the detail response.
                                ImageUrl = (ImageSource)(Constants.ImageUrl + "dornetor/common/RenderImageFromGuid?id=deviceassetsthumbnail_" + MessageDetail.Data.ImageUniqueID);
                                Name = MessageDetail.Data.Name;
                                Mobile = MessageDetail.Data.MobileNumber;
                                Note = MessageDetail.Data.Note;
                                DateLost = MessageDetail.Data.strCreatedDate;
                                // Only a successful detail load opens the contact overlay; Mobile,
                                // set just above, is what PhoneCallCommand dials.
                                IsContentViewLost = true;
                            }
                        }
                    catch (Exception ex)
                    {
                    }
                }
                }
            }
            catch (Exception ex)
            {
            }
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        private InMailModel sentMailModel;
        public InMailModel SentMailModel
        {
            get { return sentMailModel; }
            set { SetProperty(ref sentMailModel, value); }
        }

        DelegateCommand _ItemTappedSent;
        public DelegateCommand ItemTappedSent =>
            _ItemTappedSent ?? (_ItemTappedSent = new DelegateCommand(ExecuteItemTappedSent));

        /// <summary>
        /// Shows the sent item the view has selected in SentMailModel; a null selection does
        /// nothing except set inbox to 2. It makes no server call and shows no loading indicator,
        /// and From takes the FullName field instead of From.
        /// </summary>
        private async void ExecuteItemTappedSent()
        {

            try
            {
                // Set before the null check, so a later delete takes the sent branch even when
                // nothing is selected.
                inbox = 2;

                if (SentMailModel != null)
                {
                    Body = SentMailModel.Body;
                    TitleName = SentMailModel.Title;
                    From = SentMailModel.FullName;
                    Date = SentMailModel.strSendDate;
                    SentMailModel.Latitude = SentMailModel.Latitude ?? Convert.ToDecimal(0);
                    SentMailModel.Longitude = SentMailModel.Longitude ?? Convert.ToDecimal(0);
                    if (SentMailModel.Latitude != 0 && SentMailModel.Longitude != 0)
                    {
                        Latitude = Convert.ToDouble(SentMailModel?.Latitude);
                        Longitude = Convert.ToDouble(SentMailModel.Longitude);
                        IsLocation = true;
                    }
                    else
                        IsLocation = false;

                    // Type 4, or any item with a DeviceAssetsId, opens the image overlay with
                    // ImageLostUrl; any other item with a null DeviceAssetsId opens the text-only
                    // overlay. Each branch sets the two flags to opposite values.
                    if ((SentMailModel.TypeID) == 4)
                    {
                        ImageLostUrl = (ImageSource)SentMailModel.ImageLostUrl;
                        IsContentOutBoxWithOutImage = false;
                        IsContentViewOutBox = true;
                    }
                    else if ((SentMailModel.DeviceAssetsId) == null)
                    {
                        IsContentOutBoxWithOutImage = true;
                        IsContentViewOutBox = false;
                    }
                    else
                    {

                        ImageLostUrl = (ImageSource)SentMailModel.ImageLostUrl;
                        IsContentOutBoxWithOutImage = false;
                        IsContentViewOutBox = true;
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        private bool isContentViewOutBox;
        public bool IsContentViewOutBox
        {
            get { return isContentViewOutBox; }
            set { SetProperty(ref isContentViewOutBox, value); }
        }
        private bool isContentViewinBox;
        public bool IsContentViewinBox
        {
            get { return isContentViewinBox; }
            set { SetProperty(ref isContentViewinBox, value); }
        }

        DelegateCommand _phoneCallCommand;
        public DelegateCommand PhoneCallCommand =>
            _phoneCallCommand ?? (_phoneCallCommand = new DelegateCommand(ExecutePhoneCallCommand));

        /// <summary>
        /// Dials only when Mobile is not null. Any exception from PhoneDialer.Open is caught and
        /// ignored, so a failed dial changes nothing on screen.
        /// </summary>
        private void ExecutePhoneCallCommand()
        {
            try
            {
                if (Mobile != null)
                {
                    Xamarin.Essentials.PhoneDialer.Open(Mobile);
                }
            }
            catch (ArgumentNullException anEx)
            {

            }
            catch (Xamarin.Essentials.FeatureNotSupportedException ex)
            {

            }
            catch (Exception ex)
            {
            }
        }

        DelegateCommand _CloseClicked;
        public DelegateCommand CloseClicked =>
            _CloseClicked ?? (_CloseClicked = new DelegateCommand(ExecuteCloseClicked));

        /// <summary>
        /// Closes all five message overlays from both tabs at once. IsContentViewImage and
        /// IsContentViewOutBoxLost are left alone; only CloseClickedImage clears those.
        /// </summary>
        private void ExecuteCloseClicked()
        {
            IsContentView = false;
            IsContentViewLost = false;
            IsContentViewOutBox = false;
            IsContentOutBoxWithOutImage = false;
            IsContentViewinBox = false;
        }

        /// <summary>
        /// Resets the screen to the inbox tab at page 0 and queues a first-page fetch on the main
        /// thread. The method returns, and hides the loading indicator, before the fetch completes,
        /// so callers cannot rely on InboxListData being updated when it returns.
        /// </summary>
        public void Calldata()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading();
            IsVisibleInBoxList = true;
            PageNumberInbox = 0;
            IsVisibleOutBoxList = false;
            OutBoxColor = Color.FromHex("#6f828f");
            InboxColor = Color.FromHex("#243d84");
            try
            {
                // The surrounding try only covers queuing this work, because the lambda runs later
                // on the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var request = new DeviceNotificationRequest()
                    {
                        UserID = Settings.UserID,
                        PageIndex = 0,
                        RecordPerPage = 20,
                        type = MessageType.INBOX,
                    };

                    // The await returns to the main thread, where the bound list is replaced.
                    var InBoxListDataset = await ApiCall.GetInboxOutBoxmessageList(request);

                    // A non-zero ErrorCode leaves InboxListData and Nodata unchanged.
                    if (InBoxListDataset.ErrorCode == 0)
                    {
                        InboxListData = InBoxListDataset.Data;
                        if (InboxListData != null)
                        {
                            if (InboxListData.Count == 0)
                            {
                                Nodata = true;
                               
                            }
                            else
                            {
                                Nodata = false;
                            }
                        }
                        else
                        {
                            Nodata = true;

                        }

                    }
                });

            }
            catch (Exception ex)
            {



            }

            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Navigation parameters are ignored. Every arrival reloads the first inbox page, which
        /// replaces any further pages loaded earlier.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            IsVisibleInBoxList = true;
            Calldata();
        }

        DelegateCommand _AddCommand;
        public DelegateCommand AddCommand =>
            _AddCommand ?? (_AddCommand = new DelegateCommand(ExecuteAddCommand));

        /// <summary>
        /// Opens the MessageSupportPage; nothing on this screen is refreshed when that page
        /// returns, except through OnNavigatedTo.
        /// </summary>
        private async void ExecuteAddCommand()
        {
            await PageNavigation.NavigateAsync("MessageSupportPage");
        }

        #endregion
    }
}
