// Stand-in for Prism's registration extensions: pages for navigation, dialogs, and typed registrations.
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.Forms;

namespace Prism.Ioc
{
    public static class ContainerRegistryExtensions
    {
        /// <summary>
        /// Registers the page under its type name, without a view model.
        /// </summary>
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry) where TView : Page
        {
            containerRegistry.Register(typeof(TView), typeof(TView));
            PageNavigationRegistry.Register(typeof(TView).Name, typeof(TView));
        }

        /// <summary>
        /// Registers the page under its type name; the view model becomes its BindingContext.
        /// </summary>
        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry) where TView : Page
        {
            containerRegistry.RegisterForNavigation<TView>();
            ViewModelLocationProvider.Register(typeof(TView), typeof(TViewModel));
        }

        /// <summary>
        /// Registers the dialog view under its type name for IDialogService.ShowDialog.
        /// </summary>
        public static void RegisterDialog<TView, TViewModel>(this IContainerRegistry containerRegistry) where TView : View
        {
            containerRegistry.Register(typeof(TView), typeof(TView));
            DialogService.Register(typeof(TView).Name, typeof(TView));
            ViewModelLocationProvider.Register(typeof(TView), typeof(TViewModel));
        }

        public static void RegisterInstance<T>(this IContainerRegistry containerRegistry, T instance)
        {
            containerRegistry.RegisterInstance(typeof(T), instance);
        }

        public static void RegisterSingleton<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
        {
            containerRegistry.RegisterSingleton(typeof(TFrom), typeof(TTo));
        }

        public static void Register<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
        {
            containerRegistry.Register(typeof(TFrom), typeof(TTo));
        }

        public static T Resolve<T>(this IContainerProvider containerProvider)
        {
            return (T)containerProvider.Resolve(typeof(T));
        }
    }
}
