/*
 * Keeps the injected navigation service in a public field and creates its own WebServiceManager
 * when constructed; it adds no properties, commands or navigation handling.
 */
using Prism.Navigation;
using ToolRegister.ServiceConfiguration;

namespace ToolRegister.ViewModels
{
    public class ReferralPageViewMode : ViewModelBase
    {
        public INavigationService _navigationService;
        private WebServiceManager webServiceManager;

        public ReferralPageViewMode(INavigationService navigationService)
           :base(navigationService)
        {
            _navigationService = navigationService;
            webServiceManager = new WebServiceManager();
        }
    }
}
