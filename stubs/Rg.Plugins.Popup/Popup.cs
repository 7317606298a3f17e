// Stand-in for Rg.Plugins.Popup's platform entry: the back button goes to the top popup first.
using System;
using Rg.Plugins.Popup.Services;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var stack = PopupNavigation.Instance.PopupStack;
            if (stack.Count > 0)
            {
                var page = stack[stack.Count - 1];
                if (!page.SendBackButtonPressed())
                    PopupNavigation.Instance.RemovePageAsync(page);
                return true;
            }
            backPressedHandler?.Invoke();
            return false;
        }
    }
}
