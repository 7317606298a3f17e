// Stand-in for Rg.Plugins.Popup's PopupNavigation: the stack of open popups, the top one shown over the page.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();
    }

    class PopupNavigationImpl : IPopupNavigation
    {
        readonly List<PopupPage> _stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => _stack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_stack.Contains(page))
                return Task.FromException(new InvalidOperationException("The page has already been pushed"));
            page.Parent = Application.Current;
            page.IsPlatformEnabled = true;
            _stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (_stack.Count == 0)
                return Task.FromException(new IndexOutOfRangeException("No Page in PopupStack"));
            return RemovePageAsync(_stack[_stack.Count - 1], animate);
        }

        public Task PopAllAsync(bool animate = true)
        {
            if (_stack.Count == 0)
                return Task.FromException(new IndexOutOfRangeException("No Page in PopupStack"));
            while (_stack.Count > 0)
                Remove(_stack[_stack.Count - 1]);
            return Task.CompletedTask;
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!_stack.Contains(page))
                return Task.FromException(new InvalidOperationException("The page has not been pushed yet or has been removed already"));
            Remove(page);
            return Task.CompletedTask;
        }

        void Remove(PopupPage page)
        {
            _stack.Remove(page);
            page.SendDisappearing();
            page.Parent = null;
        }
    }
}
