// Stand-in for the Plugin.GoogleClient package (not served here; Google sign-in is an outside
// service): the user signs in with the account in SIGNIN_ACCOUNT ("id;email;first name;last name");
// without it the sign-in is cancelled by the user. OnLogin is raised before LoginAsync completes.
using System;
using System.Threading.Tasks;
using Plugin.GoogleClient.Shared;

namespace Plugin.GoogleClient
{
    public static class CrossGoogleClient
    {
        static readonly Lazy<IGoogleClientManager> current = new Lazy<IGoogleClientManager>(() => new GoogleClientManager());

        public static IGoogleClientManager Current => current.Value;
    }

    class GoogleClientManager : IGoogleClientManager
    {
        public event EventHandler<GoogleClientResultEventArgs<GoogleUser>> OnLogin;

        public Task<GoogleUser> LoginAsync()
        {
            var setting = Environment.GetEnvironmentVariable("SIGNIN_ACCOUNT");
            if (string.IsNullOrWhiteSpace(setting))
            {
                Console.WriteLine("[Google] sign-in cancelled by the user");
                return Task.FromException<GoogleUser>(new GoogleClientSignInCanceledErrorException());
            }

            var parts = setting.Split(';');
            if (parts.Length != 4)
                return Task.FromException<GoogleUser>(new GoogleClientSignInInvalidAccountErrorException());

            var id = parts[0].Trim();
            var user = new GoogleUser
            {
                Id = id,
                Email = parts[1].Trim(),
                Name = (parts[2].Trim() + " " + parts[3].Trim()).Trim(),
                // The account's profile picture address, made from its id.
                Picture = new Uri("https://lh3.googleusercontent.com/a/" + Uri.EscapeDataString(id))
            };

            Console.WriteLine($"[Google] signed in as {user.Name} <{user.Email}>");
            OnLogin?.Invoke(this, new GoogleClientResultEventArgs<GoogleUser>(user));
            return Task.FromResult(user);
        }
    }
}
