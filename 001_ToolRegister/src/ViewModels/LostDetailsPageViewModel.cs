/*
 * Shows the details of a lost or stolen tool received through navigation, and lets the user share
 * its picture or details, open the picture, or contact the owner. OnNavigatedTo has to run first:
 * it stores the incoming LostStolenItemModel in lostStolenItemModel and copies its fields into the
 * bound properties, and the share, send and image actions read that model. EscalateCommand opens a
 * list popup whose choice goes to PictureCommand for value 1 or to DetailsCommand for any other
 * value. ContactOwnerCommand opens a ContactOwner popup and passes its result to SendOwnerCommand.
 * The share and send methods show a loading overlay and hide it again in a finally block.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using ToolRegister.Helpers;
using ToolRegister.Model;
using ToolRegister.Popups;
using ToolRegister.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ToolRegister.ViewModels
{
    public class LostDetailsPageViewModel : ViewModelBase
    {
        #region Private Properties

        private string _Description;
        private bool _Checked;
        private ImageSource _Imagedata;
        private string _Serial;
        private string _Maker;
        private string _Product;
        private string toolType;


        private readonly IPageDialogService _pageDialogService;
        /// <summary>
        /// Assigned only in OnNavigatedTo; SendOwnerCommand, PictureCommand, DetailsCommand and
        /// ImageCommand all read it, so it stays null until a page arrives with a model.
        /// </summary>
        private LostStolenItemModel lostStolenItemModel;
        /// <summary>
        /// The Value of each entry selects the branch in EscalateCommand: 1 shares the picture, and
        /// anything else shares the text details.
        /// </summary>
        private ObservableCollection<KeywordModel> keywordShareList;

        #endregion
        #region Public Properties
        public string Description
        {
            get => _Description;
            set => SetProperty(ref _Description, value);
        }

        public bool Checked
        {
            get => _Checked;
            set => SetProperty(ref _Checked, value);
        }
        public ImageSource Imagedata
        {
            get => _Imagedata;
            set => SetProperty(ref _Imagedata, value);
        }

        public string Serial
        {
            get => _Serial;
            set => SetProperty(ref _Serial, value);
        }
        public string Maker
        {
            get => _Maker;
            set => SetProperty(ref _Maker, value);
        }

        public string Product
        {
            get => _Product;
            set => SetProperty(ref _Product, value);
        }

        public string ToolType
        {
            get => toolType;
            set => SetProperty(ref toolType, value);
        }
        public ObservableCollection<KeywordModel> KeywordShareList
        {
            get => keywordShareList;
            set => SetProperty(ref keywordShareList, value);
        }
        #endregion

        #region Constructor
        public LostDetailsPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
                   : base(navigationService, pageDialogService, dialogService)
        {
            Title = AppResources.StolenLosttooldetails;
            _pageDialogService = pageDialogService;
            // The Value numbers set here must match the check in EscalateCommand, or a choice will
            // run the other share action.
            KeywordShareList = new ObservableCollection<KeywordModel>
            {
                new KeywordModel { Text = AppResources.ShareToolPicture, Value = 1},
                new KeywordModel { Text = AppResources.ShareToolDetails, Value = 2}
            };
        }
        #endregion

        #region Commands

        /// <summary>
        /// The getter builds a new DelegateCommand on every read, so no command state carries over
        /// between reads.
        /// </summary>
        public DelegateCommand EscalateCommand => new DelegateCommand(async () =>
        {
            await PopupNavigation.Instance.PushAsync(new ListPopup(AppResources.ShareDetails, KeywordShareList, (async x =>
            {
                // The list popup is closed before branching, so the chosen share action starts
                // after the popup has been dismissed.
                await PopupNavigation.Instance.PopAsync();
                // Example: picking ShareToolPicture (Value 1) calls PictureCommand; picking
                // ShareToolDetails (Value 2) falls to the else branch and calls DetailsCommand.
                if (x.Value == 1)
                    PictureCommand();
                else
                    DetailsCommand();
            })));
        });
        public DelegateCommand ContactOwnerCommand => new DelegateCommand(async () =>
        {
            // The popup hands back a DodgyGearContactOwnerModel, which SendOwnerCommand completes
            // with the user and asset ids before posting it.
            await PopupNavigation.Instance.PushAsync(new ContactOwner(AppResources.ContactOwner, async y =>
            {
                SendOwnerCommand(y);
            }));
        });
        public DelegateCommand TakePictureCommand => new DelegateCommand(async () =>
        {
            await CrossMedia.Current.Initialize();

            // SaveToAlbum = true asks the media plugin to also keep the photo in the device album;
            // Initialize is awaited first because the plugin must be initialised before it takes a
            // photo.
            await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions() { SaveToAlbum = true });
        });

        public DelegateCommand ImageCommand => new DelegateCommand(async () =>
        {
            // The image page gets the model's ImageUniqueID rather than the ImageSource. Imagedata
            // is copied from the model in OnNavigatedTo, so a non-null Imagedata means the model
            // is present.
            if (Imagedata != null)
                await PageNavigation.NavigateAsync("DodgyGearImage", ("image", lostStolenItemModel.ImageUniqueID));

        });
        #endregion

        #region Private Method

        /// <summary>
        /// Fills the popup's model with the current user id (as both ContactBy and CreatedBy) and
        /// the tool's Device_AssetsId, then posts it. ErrorCode 0 means success: the user is
        /// thanked and the page goes back. Any other code shows the server's ErrorMessage. If an
        /// exception is thrown, only the finally block runs, and it hides the overlay on every
        /// path, even after the explicit hides.
        /// </summary>
        public async void SendOwnerCommand(DodgyGearContactOwnerModel OwnerModel)
        {
            try
            {
                
                UserDialogs.Instance.ShowLoading();
                OwnerModel.ContactBy = Settings.UserID;
                OwnerModel.DeviceAssetsId = lostStolenItemModel.Device_AssetsId;
                OwnerModel.CreatedBy = Settings.UserID;
                var result = await ApiCall.DodgyGearContactOwnerApi(OwnerModel);
                if (result.ErrorCode==0)
                {
                    UserDialogs.Instance.HideLoading();
                    // The success text is wrapped in typographic quotes before it is shown.
                    await UserDialogs.Instance.AlertAsync("“" + AppResources.successfullynotifiedtheoriginalowner + "”", AppResources.ThankYou, AppResources.OK);
                    await PageNavigation.GoBackAsync();
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await UserDialogs.Instance.AlertAsync(result.ErrorMessage, AppResources.Error, AppResources.OK);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }



        /// <summary>
        /// Downloads the tool picture from the model's ImageUrl, writes it to a temporary file
        /// through CommanHelper.SaveTempPicture keyed by ImageUniqueID, and opens the platform
        /// share sheet for that file. A failure at any step shows one generic error alert.
        /// </summary>
        public async void PictureCommand()
        {

            try
            {
                UserDialogs.Instance.ShowLoading();
                // The short delay gives the loading overlay a chance to appear before the download
                // below starts.
                await Task.Delay(200);
            byte[] byteArray;
            // The address is rebuilt from its string form with UriKind.Absolute, so a relative
            // address throws and ends in the error alert.
            Uri uri = new Uri(lostStolenItemModel.ImageUrl.Uri.ToString(), UriKind.Absolute);
            // The WebClient is disposed as soon as the download finishes, before the bytes are
            // written to disk.
            using (var webClient = new WebClient())
            {
                 // Awaited, so the calling thread stays free while the picture downloads.
                 byteArray = await webClient.DownloadDataTaskAsync(uri);
            }
            var path = CommanHelper.SaveTempPicture(lostStolenItemModel.ImageUniqueID, byteArray);
            ShareFileRequest request = new ShareFileRequest
            {
                Title = Title,
                File = new ShareFile(path)
            };
            await Share.RequestAsync(request);
                // On Android the temporary file is deleted once Share.RequestAsync returns; on
                // other platforms it is left in place.
                if (Device.RuntimePlatform == "Android")
                {
                    CommanHelper.DeleteTempPicture(path);
                }
                }
            catch (Exception)
            {
                // The overlay is hidden before the alert so the alert is not covered; the finally
                // block hides it again, which does no harm.
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync(AppResources.Somethingwentwrong, AppResources.Alert, AppResources.OK);
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        /// <summary>
        /// Shares a plain-text summary of the model with one line each for maker, model number,
        /// serial number, description and tool type, joined by newlines. Every label except "Tool
        /// Type" comes from AppResources. A null field joins as empty text, for example "Maker: "
        /// with nothing after it. Exceptions are ignored, and the finally block hides the overlay.
        /// </summary>
        public async void DetailsCommand()
        {
            try
            {
                UserDialogs.Instance.ShowLoading();
                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = AppResources.Maker + ": " + lostStolenItemModel.Maker +
                    "\n" + AppResources.Model + ": " + lostStolenItemModel.ModelNumber +
                    "\n" + AppResources.SerialNumber + ": " + lostStolenItemModel.SerialNumber +
                    "\n" + AppResources.Description + ": " + lostStolenItemModel.description +
                    "\nTool Type: " + lostStolenItemModel.Keyword,
                    Title = AppResources.ShareToolDetails
                });
                }
            catch (Exception)
            {
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        #endregion

        #region Navegation Overloading
        /// <summary>
        /// Only a non-empty parameter set is read, and the model must arrive under the key
        /// "Lostmodel". A value of another type makes the as-cast return null, which leaves the
        /// bound properties unchanged.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.Count != 0)
            {
                lostStolenItemModel = new LostStolenItemModel();
                lostStolenItemModel = parameters["Lostmodel"] as LostStolenItemModel;

                if (lostStolenItemModel != null)
                {
                    Maker = lostStolenItemModel.Maker;
                    // The view's Product field shows the model's ModelNumber, and ToolType shows
                    // its Keyword.
                    Product = lostStolenItemModel.ModelNumber;
                    Serial = lostStolenItemModel.SerialNumber;
                    Imagedata = lostStolenItemModel.ImageUrl;
                    Description = lostStolenItemModel.description;
                    ToolType = lostStolenItemModel.Keyword;
                }
            }
        }
        #endregion
    }
}
