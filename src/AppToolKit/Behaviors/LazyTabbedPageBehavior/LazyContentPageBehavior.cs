/*
 * Fills the page with a view built from ContentTemplate at the first moment three things hold at
 * once: the behavior is attached, a template is set, and an IActiveAware page is active (a page
 * that is not IActiveAware only needs the first two). Attaching, IsActiveChanged and a change of
 * ContentTemplate each call LoadContent, so whichever of them happens last does the build. The
 * isLoaded flag makes every later call do nothing, so switching tabs back and forth keeps the view
 * built the first time.
 */
using System;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Behaviors.LazyTabbedPageBehavior
{
    /// <summary>
    /// Fills a tab page (an IActiveAware ContentPage) with ContentTemplate the first time the tab
    /// becomes active, so a tab's view is only built when the user opens it.
    /// </summary>
    public class LazyContentPageBehavior : Behavior<ContentPage>
    {
        /// <summary>
        /// The change callback lets a template that is set after the behavior is attached still
        /// fill a page that is already active.
        /// </summary>
        public static readonly BindableProperty ContentTemplateProperty =
            BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(LazyContentPageBehavior), null,
                propertyChanged: (b, o, n) => ((LazyContentPageBehavior)b).OnContentTemplateChanged());

        private ContentPage associatedPage;
        private bool isLoaded;

        public DataTemplate ContentTemplate
        {
            get => (DataTemplate)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }

        protected override void OnAttachedTo(ContentPage page)
        {
            base.OnAttachedTo(page);

            associatedPage = page;

            if (page is IActiveAware activeAware)
            {
                activeAware.IsActiveChanged += OnIsActiveChanged;

                if (activeAware.IsActive)
                    LoadContent();
            }
            else
            {
                // A page that is not a tab page has no activation to wait for.
                LoadContent();
            }
        }

        protected override void OnDetachingFrom(ContentPage page)
        {
            if (page is IActiveAware activeAware)
                activeAware.IsActiveChanged -= OnIsActiveChanged;

            associatedPage = null;

            base.OnDetachingFrom(page);
        }

        private void OnIsActiveChanged(object sender, EventArgs e)
        {
            if (((IActiveAware)sender).IsActive)
                LoadContent();
        }

        private void OnContentTemplateChanged()
        {
            // An IActiveAware page loads only while it is active; any other page loads as soon as
            // it is attached.
            if (associatedPage is IActiveAware activeAware ? activeAware.IsActive : associatedPage != null)
                LoadContent();
        }

        private void LoadContent()
        {
            // isLoaded is never cleared, not even on detach, so the same behavior instance never
            // builds a second view.
            if (isLoaded || associatedPage == null || ContentTemplate == null)
                return;

            isLoaded = true;

            var content = ContentTemplate.CreateContent();
            // A template whose root is a ViewCell gives the cell's View; any other root that is
            // not a View throws InvalidCastException here.
            associatedPage.Content = content is ViewCell cell ? cell.View : (View)content;
        }
    }
}
