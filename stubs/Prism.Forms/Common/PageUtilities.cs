// Stand-in for Prism's PageUtilities: finds the page on screen and carries the navigation lifecycle calls to pages and their view models.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Common
{
    public static class PageUtilities
    {
        /// <summary>
        /// The page the user sees: the top modal page, or else the main page, followed down through
        /// NavigationPage.CurrentPage, the flyout page's Detail and the tabbed page's CurrentPage.
        /// </summary>
        public static Page GetCurrentPage(Page mainPage)
        {
            if (mainPage == null)
                return null;
            var page = mainPage.Navigation.ModalStack.LastOrDefault() ?? mainPage;
            return ActivePath(page).Last();
        }

        /// <summary>
        /// The page and, going inwards, the pages shown inside it.
        /// </summary>
        internal static IEnumerable<Page> ActivePath(Page page)
        {
            while (page != null)
            {
                yield return page;
                if (page is NavigationPage navigationPage)
                    page = navigationPage.CurrentPage;
                else if (page is FlyoutPage flyoutPage)
                    page = flyoutPage.Detail;
                else if (page is TabbedPage tabbedPage)
                    page = tabbedPage.CurrentPage;
                else
                    page = null;
            }
        }

        /// <summary>
        /// The page and every page it holds: a navigation stack, a flyout and its detail, tabs.
        /// </summary>
        internal static IEnumerable<Page> AllPages(Page page)
        {
            if (page == null)
                yield break;
            yield return page;
            IEnumerable<Page> children = Enumerable.Empty<Page>();
            if (page is NavigationPage navigationPage)
                children = navigationPage.Navigation.NavigationStack;
            else if (page is FlyoutPage flyoutPage)
                children = new[] { flyoutPage.Flyout, flyoutPage.Detail };
            else if (page is TabbedPage tabbedPage)
                children = tabbedPage.Children;
            foreach (var child in children.ToList())
            {
                foreach (var inner in AllPages(child))
                    yield return inner;
            }
        }

        /// <summary>
        /// Calls the action on each page and on its view model that implement T, each object once.
        /// </summary>
        internal static void InvokeViewAndViewModelAction<T>(IEnumerable<Page> pages, Action<T> action) where T : class
        {
            var done = new HashSet<object>();
            foreach (var page in pages.ToList())
            {
                foreach (var target in new object[] { page, page.BindingContext })
                {
                    if (target is T aware && done.Add(target))
                        action(aware);
                }
            }
        }

        internal static void OnInitialized(IEnumerable<Page> pages, INavigationParameters parameters)
        {
            InvokeViewAndViewModelAction<IInitialize>(pages, x => x.Initialize(parameters));
        }

        internal static void OnNavigatedFrom(IEnumerable<Page> pages, INavigationParameters parameters)
        {
            InvokeViewAndViewModelAction<INavigatedAware>(pages, x => x.OnNavigatedFrom(parameters));
        }

        internal static void OnNavigatedTo(IEnumerable<Page> pages, INavigationParameters parameters)
        {
            InvokeViewAndViewModelAction<INavigatedAware>(pages, x => x.OnNavigatedTo(parameters));
        }

        internal static void DestroyPage(Page page)
        {
            InvokeViewAndViewModelAction<IDestructible>(AllPages(page), x => x.Destroy());
        }
    }
}
