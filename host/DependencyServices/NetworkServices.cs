// The platform's network quality: a fast connection.
using Bridario.MobileApp.Client.AppToolKit.DependencyServices;

namespace Host.DependencyServices
{
    public sealed class NetworkServices : INetworkServices
    {
        public bool IsNetworkConnectionFast() => true;
    }
}
