// Stand-in for Prism's Navigation.Xaml attached navigation service: each view keeps the navigation service bound to it.
using Prism.Ioc;
using Xamarin.Forms;

namespace Prism.Navigation.Xaml
{
    internal static class ViewNavigation
    {
        private static readonly BindableProperty NavigationServiceProperty =
            BindableProperty.CreateAttached("NavigationService", typeof(PageNavigationService), typeof(ViewNavigation), null);

        /// <summary>
        /// The navigation service bound to the view, made on first use.
        /// </summary>
        internal static INavigationService GetNavigationService(IContainerProvider container, BindableObject view)
        {
            var navigationService = (PageNavigationService)view.GetValue(NavigationServiceProperty);
            if (navigationService == null)
            {
                navigationService = new PageNavigationService(container) { View = view };
                view.SetValue(NavigationServiceProperty, navigationService);
            }
            return navigationService;
        }
    }
}
