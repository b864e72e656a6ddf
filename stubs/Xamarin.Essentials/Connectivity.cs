// Stand-in for Xamarin.Essentials Connectivity (the package's netstandard build throws here):
// the device is online.
namespace Xamarin.Essentials
{
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Internet = 4
    }
}
