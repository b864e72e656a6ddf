// Stand-in for the Plugin.FacebookClient package (not served here; Facebook sign-in is an outside
// service): the shared types the app uses.
using System.Threading.Tasks;

namespace Plugin.FacebookClient.Abstractions
{
    public interface IFacebookClient
    {
        Task<FacebookResponse<bool>> LoginAsync(string[] permissions);

        Task<FacebookResponse<string>> RequestUserDataAsync(string[] fields, string[] permissions);
    }

    public enum FacebookActionStatus
    {
        Canceled,
        Unauthorized,
        Completed,
        Error
    }

    public class FacebookResponse<T>
    {
        public FacebookResponse(FacebookActionStatus status, T data)
        {
            Status = status;
            Data = data;
        }

        public FacebookActionStatus Status { get; }

        public T Data { get; }
    }
}
