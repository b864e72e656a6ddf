using System;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Behaviors.LazyTabbedPageBehavior
{
    /// <summary>
    /// Marks the selected tab of a TabbedPage as active (IActiveAware.IsActive) and the other
    /// tabs as inactive, at start and whenever the selection changes.
    /// </summary>
    public class ActivePageTabbedPageBehavior : Behavior<TabbedPage>
    {
        protected override void OnAttachedTo(TabbedPage tabbedPage)
        {
            base.OnAttachedTo(tabbedPage);

            tabbedPage.CurrentPageChanged += OnCurrentPageChanged;
            // Tabs added while the XAML is read take part as soon as they arrive.
            tabbedPage.PagesChanged += OnCurrentPageChanged;

            UpdateActivePage(tabbedPage);
        }

        protected override void OnDetachingFrom(TabbedPage tabbedPage)
        {
            tabbedPage.CurrentPageChanged -= OnCurrentPageChanged;
            tabbedPage.PagesChanged -= OnCurrentPageChanged;

            base.OnDetachingFrom(tabbedPage);
        }

        private void OnCurrentPageChanged(object sender, EventArgs e)
        {
            UpdateActivePage((TabbedPage)sender);
        }

        private static void UpdateActivePage(TabbedPage tabbedPage)
        {
            foreach (var page in tabbedPage.Children)
            {
                if (page is IActiveAware activeAware)
                    activeAware.IsActive = page == tabbedPage.CurrentPage;
            }
        }
    }
}
