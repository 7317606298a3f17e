/*
 * Backs a page that reviews one tool record before it is submitted. OnNavigatedTo copies a
 * ToolsModel's text fields and image sources into bindable properties, and the commands let the
 * user zoom the tool image, open the receipt image page, retake either photo, or save. Two models
 * can be passed in, toolsModeltapped and toolsModel. Wherever a photo is stored or a save is made,
 * the tapped model is used only when it is non-null and its Tapped flag is true; otherwise
 * toolsModel is used. IsContentView and IsContentViewImage toggle two overlay views, and
 * CloseClicked clears them together.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using ToolRegister.Helpers;
using ToolRegister.Model;
using ToolRegister.Popups;
using ToolRegister.Resources;
using Xamarin.Forms;

namespace ToolRegister.ViewModels
{
    public class ToolReviewViewModel : ViewModelBase
    {
        #region Fields
        string _Description, _ViewImgBtn;
        ImageSource _Imagedata, _ZoomImage;
        string _Serial, _UniqueId, _Maker, _Model;
        bool isContentView, isContentViewImage;
        private DelegateCommand _CloseClicked;
        private IPageDialogService _pageDialogService;
        bool receiptButton;
        ObservableCollection<KeywordModel> keywordRetakeList;
        private DelegateCommand _ReceiptCommand;
        private DelegateCommand _ImageViewCommand;
        private DelegateCommand _EscalateCommand;
        int receiptHeight;
        private DelegateCommand _GoBackCommand;
        private DelegateCommand _RetakeCommand;
        /// <summary>
        /// Bytes of a receipt photo taken on this page. It stays null until ReceiptCommandCamera
        /// succeeds, and while it is null ExecuteReceiptCommand sends ReceiptImageUrl instead.
        /// </summary>
        byte[] ReceiptImage;
        #endregion

        #region Proprties

        public string Description
        {
            get { return _Description; }
            set { SetProperty(ref _Description, value); }
        }
        public string ViewImgBtn
        {
            get { return _ViewImgBtn; }
            set { SetProperty(ref _ViewImgBtn, value); }
        }

        /// <summary>
        /// Copied from the model in OnNavigatedTo. A value of 1 labels the receipt button "View
        /// Tool Image", and any other value uses the localized receipt label.
        /// </summary>
        public int ReceiptImageType { get; set; }


        public ImageSource Imagedata
        {
            get { return _Imagedata; }
            set { SetProperty(ref _Imagedata, value); }
        }
        /// <summary>
        /// Source for the enlarged image overlay. ExecuteImageViewCommand picks it again each time
        /// the overlay opens.
        /// </summary>
        public ImageSource ZoomImage
        {
            get { return _ZoomImage; }
            set { SetProperty(ref _ZoomImage, value); }
        }

        public string Serial
        {
            get { return _Serial; }
            set { SetProperty(ref _Serial, value); }
        }

        public string UniqueId
        {
            get { return _UniqueId; }
            set { SetProperty(ref _UniqueId, value); }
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

        public bool IsContentView
        {
            get { return isContentView; }
            set { SetProperty(ref isContentView, value); }
        }

        public bool IsContentViewImage
        {
            get { return isContentViewImage; }
            set { SetProperty(ref isContentViewImage, value); }
        }
        /// <summary>
        /// Each command property creates its DelegateCommand on first access and returns that same
        /// instance afterwards.
        /// </summary>
        public DelegateCommand CloseClicked => _CloseClicked ?? (_CloseClicked = new DelegateCommand(ExecuteCloseClicked));

        /// <summary>
        /// Hides both overlays at once, whichever of them is open.
        /// </summary>
        private void ExecuteCloseClicked()
        {
            IsContentView = false;
            IsContentViewImage = false;
        }

        public bool ReceiptButton
        {
            get { return receiptButton; }
            set { SetProperty(ref receiptButton, value); }
        }

        /// <summary>
        /// Record used when no tapped model applies. OnNavigatedTo replaces it with the "model"
        /// parameter through an as cast, which gives null for a value that is not a ToolsModel.
        /// </summary>
        public ToolsModel toolsModel { get; set; }
        public ToolsModel toolsModeltapped { get; set; }

        /// <summary>
        /// Choices offered by the retake popup. Their Value numbers decide which photo is retaken.
        /// </summary>
        public ObservableCollection<KeywordModel> KeywordRetakeList
        {
            get { return keywordRetakeList; }
            set { SetProperty(ref keywordRetakeList, value); }
        }

        #endregion

        #region Constructor

        public ToolReviewViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
            : base(navigationService, pageDialogService, dialogService)
        {
            Title = AppResources.ToolReview;
            // Both models start as empty instances. When OnNavigatedTo gets no parameters they
            // remain the objects the retake and save commands write to.
            toolsModeltapped = new ToolsModel();

toolsModel = new ToolsModel();
            _pageDialogService = pageDialogService;
            // The callback in ExecuteRetakeCommandAsync tests these values: 1 retakes the tool
            // photo, and anything else retakes the receipt.
            KeywordRetakeList = new ObservableCollection<KeywordModel>()
            {
               new KeywordModel(){Text = AppResources.Tool,Value=1},
               new KeywordModel(){Text = AppResources.Receipt,Value=2},
            };
        }
        #endregion
        #region Commands
        /// <summary>
        /// Set once a tool photo is retaken here. After that, ExecuteImageViewCommand zooms
        /// Imagedata rather than the tapped model's stored URL.
        /// </summary>
        public bool IsToolImage { get; set; }
        /// <summary>
        /// Takes a photo through CommanHelper and returns with nothing changed on a null result.
        /// Item2 is converted to the displayed ImageSource and Item1's bytes go to the chosen
        /// model, so the next save sends the new photo.
        /// </summary>
        async void ToolRetakeCommand()
        {
            Tuple<byte[], string> userImageByte = await CommanHelper.GetPicturefromCameraServicewithImage();
            if (userImageByte == null)
                return;
            Imagedata = (ImageSource)userImageByte.Item2;
            ZoomImage = Imagedata;
            IsToolImage = true;
            if (toolsModeltapped != null)
            {
                if (toolsModeltapped.Tapped)
                {
                    toolsModeltapped.Deviceimage = userImageByte.Item1;
                }
                else
                {
                    toolsModel.Deviceimage = userImageByte.Item1;
                }
            }
            else
            {
                toolsModel.Deviceimage = userImageByte.Item1;
            }

            // Closes the content overlay once the photo is stored.
            IsContentView = false;
        }

        /// <summary>
        /// Same capture and model routing as ToolRetakeCommand, but for the receipt. This path also
        /// reveals the receipt button and keeps a copy of the bytes on the view model.
        /// </summary>
        async void ReceiptCommandCamera()
        {
            Tuple<byte[], string> ReceiptImageByte = await CommanHelper.GetPicturefromCameraServicewithImage();
            if (ReceiptImageByte == null)
                return;
            // Showing the receipt button takes three steps: ReceiptButton makes it visible,
            // ReceiptHeight gives it a height of 45 and ViewImgBtn its text.
            ReceiptButton = true;
            ReceiptHeight = 45;
            ViewImgBtn = AppResources.ViewReceiptImage;
            // Holding the bytes here makes ExecuteReceiptCommand pass the new photo rather than
            // the stored URL.
            ReceiptImage = ReceiptImageByte.Item1;
            if (toolsModeltapped != null)
            {
                if (toolsModeltapped.Tapped)
                {
                    toolsModeltapped.Receiptimage = ReceiptImageByte.Item1;

                }
                else
                {
                    toolsModel.Receiptimage = ReceiptImageByte.Item1;
                }
            }
            else
            {
                toolsModel.Receiptimage = ReceiptImageByte.Item1;
            }



            IsContentView = false;

        }

        public DelegateCommand ReceiptCommand => _ReceiptCommand ?? (_ReceiptCommand = new DelegateCommand(ExecuteReceiptCommand));
        /// <summary>
        /// Static, so a value set here is shared by every instance of this view model.
        /// </summary>
        public static int backclicked
        {
            get;
            set;
        }
        /// <summary>
        /// Both branches open the "ReceiptImage" page. It receives the raw bytes under "image" when
        /// a receipt was photographed here, and otherwise the stored address under "imageUrl".
        /// </summary>
        async void ExecuteReceiptCommand()
        {
            NavigationParameters navCamera = new NavigationParameters();
            if (ReceiptImage == null)
            {
                navCamera.Add("imageUrl", ReceiptImageUrl);
                await PageNavigation.NavigateAsync("ReceiptImage", navCamera);
            }
            else
            {
                navCamera.Add("image", ReceiptImage);
                await PageNavigation.NavigateAsync("ReceiptImage", navCamera);
            }
        }

        public DelegateCommand ImageViewCommand => _ImageViewCommand ?? (_ImageViewCommand = new DelegateCommand(ExecuteImageViewCommand));
        private void ExecuteImageViewCommand()
        {
            IsContentViewImage = true;

            // Until a photo has been retaken here, the zoomed view shows the tapped model's stored
            // image URL when the page shows that model. After a retake, or when the page shows
            // toolsModel, Imagedata is shown instead.
            if (toolsModeltapped != null && toolsModeltapped.Tapped && IsToolImage == false)
            {
                ZoomImage = (ImageSource)toolsModeltapped.ImageUrl1;
            }
            else
            {
                ZoomImage = Imagedata;
            }
        }
        public DelegateCommand EscalateCommand => _EscalateCommand ?? (_EscalateCommand = new DelegateCommand(ExecuteEscalateCommand));
        /// <summary>
        /// Shows a loading indicator for the whole save. On ErrorCode 0 the app returns to the root
        /// page; any other code hides the indicator and shows a retry alert, leaving the user on
        /// this page with the data intact.
        /// </summary>
        async void ExecuteEscalateCommand()
        {
            UserDialogs.Instance.ShowLoading();
            if (toolsModeltapped != null)
            {
                if (toolsModeltapped.Tapped)
                {
                    // The same three fields are stamped in each of the three branches below, so a
                    // change to what a save sends must be made in all of them.
                    toolsModeltapped.OwnerUserID = Settings.UserID;
                    toolsModeltapped.TypeName = "ToolUser";
                    toolsModeltapped.CreatedBy = Settings.UserID;
                    var input = await ApiCall.SaveToolAssetsImageAPi(toolsModeltapped);
                    if (input.ErrorCode == 0)
                    {
                        await PageNavigation.GoBackToRootAsync();
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(AppResources.Pleasetryagain, AppResources.Alert, AppResources.OK);
                    }
                }
                else
                {
                    toolsModel.OwnerUserID = Settings.UserID;
                    toolsModel.TypeName = "ToolUser";
                    toolsModel.CreatedBy = Settings.UserID;
                    var input = await ApiCall.SaveToolAssetsImageAPi(toolsModel);
                    if (input.ErrorCode == 0)
                    {
                        await PageNavigation.GoBackToRootAsync();
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(AppResources.Pleasetryagain, AppResources.Alert, AppResources.OK);
                    }
                }
            }
            else
            {
                toolsModel.OwnerUserID = Settings.UserID;
                toolsModel.TypeName = "ToolUser";
                toolsModel.CreatedBy = Settings.UserID;

                var input = await ApiCall.SaveToolAssetsImageAPi(toolsModel);
                if (input.ErrorCode == 0)
                {
                    await PageNavigation.GoBackToRootAsync();
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(AppResources.Pleasetryagain, AppResources.Alert, AppResources.OK);
                }
            }
            // Runs after either outcome, so the indicator is dismissed even after the successful
            // navigation. On failure it was already hidden once before the alert.
            UserDialogs.Instance.HideLoading();


        }
        /// <summary>
        /// Height of the receipt button row. It starts at 0 and is set to 45 wherever ReceiptButton
        /// is turned on.
        /// </summary>
        public int ReceiptHeight
        {
            get { return receiptHeight; }
            set { SetProperty(ref receiptHeight, value); }
        }
        public DelegateCommand GoBackCommand => _GoBackCommand ?? (_GoBackCommand = new DelegateCommand(ExecuteGoBackCommand));
        /// <summary>
        /// Pops only this page, unlike a successful save, which returns to the root.
        /// </summary>
        private async void ExecuteGoBackCommand()
        {
            await PageNavigation.GoBackAsync();
        }
        public DelegateCommand RetakeCommand => _RetakeCommand ?? (_RetakeCommand = new DelegateCommand(ExecuteRetakeCommandAsync));
        /// <summary>
        /// Opens a popup listing KeywordRetakeList. The chosen entry is handed to the callback,
        /// which starts the matching camera capture.
        /// </summary>
        private async void ExecuteRetakeCommandAsync()
        {

            await PopupNavigation.Instance.PushAsync(new ListPopup(AppResources.RetakePicture, keywordRetakeList, async (arg) =>
            {
                // ToolRetakeCommand and ReceiptCommandCamera are async void, so the callback
                // returns as soon as the camera call starts. The properties change later, when the
                // photo comes back.
                if (arg.Value == 1)
                {
                    ToolRetakeCommand();
                }
                else
                {
                    ReceiptCommandCamera();
                }
            }));
        }
        /// <summary>
        /// Stored receipt address taken from the model in OnNavigatedTo. ExecuteReceiptCommand uses
        /// it only while no receipt bytes were captured on this page.
        /// </summary>
        public string ReceiptImageUrl { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Fills the display properties from the navigation parameters. Which model supplies them
        /// depends on whether a tapped model arrived with Tapped set.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Any exception while reading parameters or copying fields is caught and ignored. The
            // page keeps whatever properties were set before it.
            try
            {
                // An empty parameter set keeps the constructor's models and leaves every display
                // property unset.
                if (parameters.Count != 0)
                {
                    toolsModeltapped = parameters["toolsModeltapped"] as ToolsModel;

                    // Both keys are read on every non-empty navigation, so each model is replaced,
                    // possibly by null.
                    toolsModel = parameters["model"] as ToolsModel;
                    if (toolsModeltapped != null)
                    {
                        if (toolsModeltapped.Tapped)
                        {
                            // The tapped path reads the URL properties ImageUrl1 and
                            // ReceiptImageUrl1. ZoomImage is not set here because
                            // ExecuteImageViewCommand chooses it when the overlay opens.
                            Imagedata = (ImageSource)toolsModeltapped.ImageUrl1;
                            Description = toolsModeltapped.description;
                            Serial = toolsModeltapped.SerialNumber;
                            Maker = toolsModeltapped.Maker;
                            Model = toolsModeltapped.ModelNumber;
                            UniqueId = toolsModeltapped.UniqueIdentification;
                            ReceiptImageType = (int)toolsModeltapped.ReceiptImageType;
                            // Here the button appears only when IsReceiptAvailable is true. The
                            // toolsModel paths also show it when receipt bytes are already on the
                            // model.
                            if (toolsModeltapped.IsReceiptAvailable == true)
                            {
                                ReceiptHeight = 45;
                                ReceiptButton = true;
                                ReceiptImageUrl = toolsModeltapped.ReceiptImageUrl1;

                                // For ReceiptImageType 1 the button reads "View Tool Image"; for 2
                                // or any other value it gets the localized receipt label.
                                if (ReceiptImageType == 1)
                                {
                                    ViewImgBtn = "View Tool Image";
                                }
                                else
                                {
                                    ViewImgBtn = AppResources.ViewReceiptImage;
                                }
                            }
                        }
                        else
                        {
                            // When the tapped model is present but not Tapped, fields come from
                            // toolsModel, using ImageString and RecieptImageString instead of the
                            // URL properties.
                            Description = toolsModel.description;
                            Serial = toolsModel.SerialNumber;
                            Maker = toolsModel.Maker;
                            Model = toolsModel.ModelNumber; ;
                            UniqueId = toolsModel.UniqueIdentification;
                            Imagedata = (ImageSource)toolsModel.ImageString;

                            ReceiptImageType = (int)toolsModel.ReceiptImageType;
                            ZoomImage = Imagedata;
                            // Receiptimage bytes count too, so bytes already set on the model show
                            // the button even when IsReceiptAvailable is false.
                            if (toolsModel.IsReceiptAvailable == true || toolsModel.Receiptimage != null)
                            {
                                ReceiptHeight = 45;
                                ReceiptButton = true;
                                ReceiptImageUrl = toolsModel.RecieptImageString;

                                if (ReceiptImageType == 1)
                                {
                                    ViewImgBtn = "View Tool Image";
                                }
                                else
                                {
                                    ViewImgBtn = AppResources.ViewReceiptImage;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Same mapping as the branch above, used when no tapped model arrived. An
                        // exception here, such as from a null toolsModel, is caught and ignored,
                        // and properties set before it stay in place.
                        try
                        {
                            Description = toolsModel.description;
                            Serial = toolsModel.SerialNumber;
                            Maker = toolsModel.Maker;
                            Model = toolsModel.ModelNumber; ;
                            UniqueId = toolsModel.UniqueIdentification;
                            Imagedata = (ImageSource)toolsModel.ImageString;

                            ReceiptImageType = (int)toolsModel.ReceiptImageType;
                            ZoomImage = Imagedata;
                            if (toolsModel.IsReceiptAvailable == true || toolsModel.Receiptimage != null)
                            {
                                ReceiptHeight = 45;
                                ReceiptButton = true;
                                ReceiptImageUrl = toolsModel.RecieptImageString;

                                if (ReceiptImageType == 1)
                                {
                                    ViewImgBtn = "View Tool Image";
                                }
                                else
                                {
                                    ViewImgBtn = AppResources.ViewReceiptImage;
                                }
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
        }
        #endregion
    }
}
