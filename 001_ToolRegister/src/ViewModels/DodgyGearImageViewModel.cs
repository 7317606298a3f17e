/*
 * Shows one picture full size after navigation. OnNavigatedTo takes a ready ImageSource passed as
 * "MessageImage", or else builds an address from Constants.ImageUrl, a fixed path and the "image"
 * parameter. The result goes into the bound Imagedata. A source passed directly wins over an id,
 * and with neither the picture stays as it was.
 */
using System;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using ToolRegister.ServiceConfiguration;
using Xamarin.Forms;

namespace ToolRegister.ViewModels
{
    /// <summary>
    /// Full-size picture viewer: takes an image source ("MessageImage") or a lost item's image id
    /// ("image").
    /// </summary>
    public class DodgyGearImageViewModel : ViewModelBase
    {
        private ImageSource imagedata;
        public ImageSource Imagedata
        {
            get { return imagedata; }
            set { SetProperty(ref imagedata, value); }
        }

        public DodgyGearImageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService) : base(navigationService, pageDialogService, dialogService)
        {
            Title = Resources.AppResources.Image;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Any exception is swallowed here, leaving Imagedata unchanged.
            try
            {
                if (parameters["MessageImage"] is ImageSource source)
                {
                    Imagedata = source;
                }
                else if (parameters["image"] != null)
                {
                    // The string converts implicitly to an ImageSource, which is a URI source when
                    // the text forms an absolute address.
                    Imagedata = (ImageSource)(Constants.ImageUrl + "dornetor/common/RenderImageFromGuid?id=deviceassetsthumbnail_" + parameters["image"]);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
