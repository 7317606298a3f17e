/*
 * Serves as the base for Prism view models. It keeps the navigation and dialog services, creates
 * its own WebServiceManager, and exposes bindable IsBusy, Title, IsNotConnected and Logo
 * properties. The three-service constructor also hooks a static connectivity handler that shows a
 * toast on every network change. The navigation and lifecycle hooks are empty virtual methods for
 * subclasses to override.
 */
using Acr.UserDialogs;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System.Net.NetworkInformation;
using Xamarin.Essentials;
using ToolRegister.ServiceConfiguration;
using Xamarin.Essentials;

namespace ToolRegister.ViewModels
{
    public class ViewModelBase : BindableBase, INavigationAware,INavigatedAware, IDestructible,IInitialize
    {
        /// <summary>
        /// These are icon-font code points, exposed as constants for binding.
        /// </summary>
        public const string Eye = "\uF06E";
        public const string EyeSlash = "\uF070";

        public WebServiceManager ApiCall;


        public ViewModelBase(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService)
        {
            PageNavigation = navigationService;
            ApiCall = new WebServiceManager();
            PageDialogService = pageDialogService;
            DialogService = dialogService;
            // The handler is static, so removing it before adding it keeps a single subscription
            // however many view models are constructed.
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        /// <summary>
        /// This constructor neither subscribes to connectivity changes nor sets PageDialogService
        /// and DialogService, so both stay null.
        /// </summary>
        public ViewModelBase(INavigationService navigationService)
        {
            PageNavigation = navigationService;
            ApiCall = new WebServiceManager();
        }

        private ViewModelBase()
        {
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
        }
       

        /// <summary>
        /// Any access level other than full Internet, such as ConstrainedInternet or Local, shows
        /// the warning toast.
        /// </summary>
        private static void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                UserDialogs.Instance.Toast("Check Internet Connection");
            else
                UserDialogs.Instance.Toast("Internet Connected");
        }

        public INavigationService PageNavigation { get; private set; }

        protected IPageDialogService PageDialogService { get;private set; }

        protected IDialogService DialogService { get;private set; }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        private bool _IsNotConnected;
        public bool IsNotConnected
        {
            get { return _IsNotConnected; }
            set { SetProperty(ref _IsNotConnected, value); }
        }

        private string _Logo;
        public string Logo
        {
            // The getter recalculates the file name on every read, so a value assigned through the
            // setter is overwritten the next time the property is read. Both theme branches choose
            // the same image.
            get
            {
                if (Constants.ForTest == true)
                {
                    _Logo = "testsite.png";
                }
                else if (Xamarin.Forms.Application.Current.UserAppTheme == Xamarin.Forms.OSAppTheme.Dark)
                {
                    _Logo = "logonew.png";
                }
                else
                {
                    _Logo = "logonew.png";
                }
                return _Logo;
            }
            set { SetProperty(ref _Logo, value); }
        }

        #region public virtual event implementation

        /// <summary>
        /// These are empty by default so that subclasses override only the Prism hooks they need.
        /// </summary>
        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
           
        }

        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        public virtual void Destroy()
        {
         
        }

        public virtual void Initialize(INavigationParameters parameters)
        {
            
        }
    }

    #endregion
}
