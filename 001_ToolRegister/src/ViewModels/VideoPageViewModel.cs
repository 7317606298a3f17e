/*
 * Declares the view model for the video page; it stores the navigation service and has no commands
 * or state of its own.
 */
using Prism.Services;
using Prism.Navigation;
using Prism.Commands;
using ToolRegister.Model;
using Xamarin.Forms;
using Newtonsoft.Json;
using ToolRegister.Resources;
using Acr.UserDialogs;
using ToolRegister.ServiceConfiguration;
using ToolRegister.Views;

namespace ToolRegister.ViewModels
{
    public class VideoPageViewModel : ViewModelBase
    {
        INavigationService _navigationService;
        public VideoPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
        }
    }
}
