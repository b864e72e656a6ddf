namespace Bridario.MobileApp.Client.AppToolKit.DependencyServices
{
    /// <summary>
    /// Network quality, implemented by the platform project and reached through DependencyService.
    /// </summary>
    public interface INetworkServices
    {
        bool IsNetworkConnectionFast();
    }
}
