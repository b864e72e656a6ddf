// Stand-in for the Rg.Plugins.Popup package (not served here): the popup stack. Pushing shows the
// popup over whatever the main page shows (the page stays parented to the application, so its
// resources and bindings resolve as on screen) and raises its appearing; popping removes the top
// popup and raises its disappearing; popping with nothing open does nothing.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();

        private class PopupStackNavigation : IPopupNavigation
        {
            private readonly List<PopupPage> _stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => _stack;

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                if (_stack.Contains(page))
                    return Task.CompletedTask;

                _stack.Add(page);
                if (page.Parent == null)
                    page.Parent = Application.Current;
                ((IPageController)page).SendAppearing();
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                if (_stack.Count == 0)
                    return Task.CompletedTask;
                return RemovePageAsync(_stack[_stack.Count - 1], animate);
            }

            public async Task PopAllAsync(bool animate = true)
            {
                while (_stack.Count > 0)
                    await PopAsync(animate);
            }

            public Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                if (!_stack.Remove(page))
                    return Task.CompletedTask;

                ((IPageController)page).SendDisappearing();
                if (page.Parent == Application.Current)
                    page.Parent = null;
                return Task.CompletedTask;
            }
        }
    }
}
