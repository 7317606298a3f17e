/*
 * Supplies a view model for a PDF viewing page; it only hands its services to the base class and
 * sets the localized page title.
 */
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;

namespace ToolRegister.ViewModels
{
    public class PdfShowPageViewModel : ViewModelBase
    {
        public PdfShowPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
              : base(navigationService, pageDialogService, dialogService)
        {
			Title = Resources.AppResources.PdfViewer;
        }
    }
}
