// Stand-in for the Plugin.GoogleClient package (not served here; Google sign-in is an outside
// service): the shared types the app uses.
using System;
using System.Threading.Tasks;

namespace Plugin.GoogleClient.Shared
{
    public interface IGoogleClientManager
    {
        event EventHandler<GoogleClientResultEventArgs<GoogleUser>> OnLogin;

        Task<GoogleUser> LoginAsync();
    }

    public class GoogleClientResultEventArgs<T> : EventArgs
    {
        public GoogleClientResultEventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; }
    }

    public class GoogleUser
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public Uri Picture { get; set; }
    }
}
