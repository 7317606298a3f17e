/*
 * Has no state or commands; unlike the other view models here it derives directly from
 * BindableBase and takes no services.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using ToolRegister.Helpers;
using ToolRegister.Model;
using ToolRegister.Resources;
using ToolRegister.ViewModels;
using Xamarin.Forms;

namespace ToolRegister.ViewModels
{
    public class HelpPageViewModel : BindableBase
    {
        public HelpPageViewModel()
        {
        }
    }
}
