// Stand-in for the Plugin.FacebookClient package (not served here; Facebook sign-in is an outside
// service): the user signs in with the account in SIGNIN_ACCOUNT ("id;email;first name;last name");
// without it the sign-in is cancelled by the user. User data answers the asked fields it knows
// (id, name, email) as a JSON object string.
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Plugin.FacebookClient.Abstractions;

namespace Plugin.FacebookClient
{
    public static class CrossFacebookClient
    {
        static readonly Lazy<IFacebookClient> current = new Lazy<IFacebookClient>(() => new FacebookClientManager());

        public static IFacebookClient Current => current.Value;
    }

    class FacebookClientManager : IFacebookClient
    {
        string[] account;

        public Task<FacebookResponse<bool>> LoginAsync(string[] permissions)
        {
            var setting = Environment.GetEnvironmentVariable("SIGNIN_ACCOUNT");
            if (string.IsNullOrWhiteSpace(setting))
            {
                account = null;
                Console.WriteLine("[Facebook] sign-in cancelled by the user");
                return Task.FromResult(new FacebookResponse<bool>(FacebookActionStatus.Canceled, false));
            }

            var parts = setting.Split(';');
            if (parts.Length != 4)
            {
                account = null;
                Console.WriteLine("[Facebook] sign-in error: SIGNIN_ACCOUNT must be \"id;email;first name;last name\"");
                return Task.FromResult(new FacebookResponse<bool>(FacebookActionStatus.Error, false));
            }

            account = Array.ConvertAll(parts, p => p.Trim());
            Console.WriteLine($"[Facebook] signed in as {account[2]} {account[3]} <{account[1]}> ({string.Join(", ", permissions ?? new string[0])})");
            return Task.FromResult(new FacebookResponse<bool>(FacebookActionStatus.Completed, true));
        }

        public Task<FacebookResponse<string>> RequestUserDataAsync(string[] fields, string[] permissions)
        {
            if (account == null)
                return Task.FromResult(new FacebookResponse<string>(FacebookActionStatus.Unauthorized, null));

            var data = new JObject();
            foreach (var field in fields ?? new string[0])
            {
                switch (field)
                {
                    case "id": data["id"] = account[0]; break;
                    case "email": data["email"] = account[1]; break;
                    case "name": data["name"] = (account[2] + " " + account[3]).Trim(); break;
                }
            }
            return Task.FromResult(new FacebookResponse<string>(FacebookActionStatus.Completed, data.ToString(Newtonsoft.Json.Formatting.None)));
        }
    }
}
