// Stand-in for Prism's PageNavigationRegistry: the page type behind each navigation name.
using System;
using System.Collections.Generic;

namespace Prism.Navigation
{
    internal static class PageNavigationRegistry
    {
        private static readonly Dictionary<string, Type> _pages = new Dictionary<string, Type>();

        internal static void Register(string name, Type pageType)
        {
            _pages[name] = pageType;
        }

        internal static Type GetPageType(string name)
        {
            if (!_pages.TryGetValue(name, out var pageType))
                throw new InvalidOperationException($"No page is registered for navigation under the name '{name}'.");
            return pageType;
        }
    }
}
