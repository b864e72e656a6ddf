// The platform's system resources (ISystemResourcesProvider), which every Forms Application asks
// for. The app uses none of them (no Device.Styles), so the dictionary is empty.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host.Forms
{
    public sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
