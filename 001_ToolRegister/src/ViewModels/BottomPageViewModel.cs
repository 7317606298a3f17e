/*
 * Gives the bottom page a view model with no state or commands of its own; it only passes the
 * navigation, page dialog and dialog services on to ViewModelBase.
 */
using Prism.Navigation;
using Xamarin.Forms;
using Prism;
using Acr.UserDialogs;
using Xamarin.Essentials;
using ToolRegister.Resources;
using ToolRegister.ServiceConfiguration;
using ToolRegister.Model;
using System.Net.Http;
using Plugin.FirebasePushNotification;
using Prism.Services;
using Prism.Services.Dialogs;

namespace ToolRegister.ViewModels
{
    public class BottomPageViewModel : ViewModelBase
    {
        #region Constructor
        public BottomPageViewModel(INavigationService navigationService , IPageDialogService pageDialogService , IDialogService dialogService)
            : base(navigationService, pageDialogService, dialogService)
        {
        }
        #endregion
    }
}
