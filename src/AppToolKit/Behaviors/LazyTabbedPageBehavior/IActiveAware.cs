using System;

namespace Bridario.MobileApp.Client.AppToolKit.Behaviors.LazyTabbedPageBehavior
{
    /// <summary>
    /// A tab page that knows whether it is the tab being shown; ActivePageTabbedPageBehavior sets
    /// IsActive.
    /// </summary>
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
