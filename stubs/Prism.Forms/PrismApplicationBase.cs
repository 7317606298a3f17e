// Stand-in for Prism's PrismApplicationBase: builds the container, lets the platform and the application register, then starts the application.
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Navigation.Xaml;
using Prism.Services;
using Prism.Services.Dialogs;
using Xamarin.Forms;

namespace Prism
{
    public abstract class PrismApplicationBase : Application
    {
        private readonly IContainerExtension _containerExtension;

        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            ModalPopped += (sender, e) => PageNavigationService.OnSystemGoBack(e.Modal, PageUtilities.GetCurrentPage(MainPage));
            _containerExtension = CreateContainerExtension();
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) =>
                _containerExtension.Resolve(type, (typeof(INavigationService), ViewNavigation.GetNavigationService(_containerExtension, view))));
            RegisterRequiredTypes(_containerExtension);
            platformInitializer?.RegisterTypes(_containerExtension);
            RegisterTypes(_containerExtension);
            NavigationService = _containerExtension.Resolve<INavigationService>();
            OnInitialized();
        }

        /// <summary>
        /// The container holding the application's registrations.
        /// </summary>
        public IContainerProvider Container => _containerExtension;

        /// <summary>
        /// The application's navigation service; it works on the page on screen.
        /// </summary>
        protected INavigationService NavigationService { get; set; }

        protected abstract IContainerExtension CreateContainerExtension();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        /// <summary>
        /// This method is private and makes only these four registrations. In Prism it is protected
        /// virtual, so an application can override it, and it also registers services such as
        /// IEventAggregator and IDeviceService.
        /// </summary>
        private void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(typeof(IContainerProvider), _containerExtension);
            containerRegistry.Register(typeof(INavigationService), typeof(PageNavigationService));
            containerRegistry.RegisterSingleton(typeof(IPageDialogService), typeof(PageDialogService));
            containerRegistry.RegisterSingleton(typeof(IDialogService), typeof(DialogService));
        }
    }
}
