// The screen, as the platform's page renderers see it: after each piece of main-thread work it
// works out which pages are shown (the top modal page, else the main page, down through navigation,
// tabbed and flyout pages, and the popups over them), raises Disappearing on the pages that left
// and Appearing on the pages that came (pages show when the renderer attaches them, after the
// call that put them there), and prints the page that is on top when it changes, with the pages
// that hold it.
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Host.Forms
{
    public sealed class Screen
    {
        List<Page> _shown = new List<Page>();
        Page _top;

        public event Action<Page> PageOnTop;

        public Page TopPage => _top;

        public IReadOnlyList<Page> ShownPages => _shown;

        public void Update()
        {
            var shown = new List<Page>();
            var app = Application.Current;
            var main = app?.MainPage;
            if (main != null)
            {
                var modals = main.Navigation.ModalStack;
                AddShown(modals.Count > 0 ? modals[modals.Count - 1] : main, shown);
            }

            var gone = _shown.Where(p => !shown.Contains(p)).Reverse().ToList();
            var came = shown.Where(p => !_shown.Contains(p)).ToList();
            _shown = shown;
            foreach (var page in gone)
                ((IPageController)page).SendDisappearing();
            foreach (var page in came)
                ((IPageController)page).SendAppearing();

            var popups = PopupNavigation.Instance.PopupStack;
            var top = popups.Count > 0 ? popups[popups.Count - 1] : shown.LastOrDefault();
            if (top != _top)
            {
                _top = top;
                if (top != null)
                {
                    // The shown pages from the root down (navigation pages left out), or the popup.
                    var title = string.IsNullOrEmpty(top.Title) ? "" : $" \"{top.Title}\"";
                    var path = popups.Count > 0
                        ? "popup " + top.GetType().Name
                        : string.Join(" > ", shown.Where(p => !(p is NavigationPage)).Select(p => p.GetType().Name));
                    Console.WriteLine($"[page] {path}{title}");
                }
                PageOnTop?.Invoke(top);
            }
        }

        static void AddShown(Page page, List<Page> shown)
        {
            if (page == null)
                return;
            shown.Add(page);
            switch (page)
            {
                case NavigationPage navigation:
                    AddShown(navigation.CurrentPage, shown);
                    break;
                case FlyoutPage flyout:
                    // An open flyout lies over the detail.
                    AddShown(flyout.Detail, shown);
                    if (flyout.IsPresented)
                        AddShown(flyout.Flyout, shown);
                    break;
                case IPageContainer<Page> container:
                    AddShown(container.CurrentPage, shown);
                    break;
            }
        }
    }
}
