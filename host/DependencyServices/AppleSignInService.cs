// The platform's Sign in with Apple: the user signs in with the account in SIGNIN_ACCOUNT
// ("id;email;first name;last name"); without it the user cancels, which answers null.
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Plugins.AppleClient;
using Bridario.MobileApp.Client.AppToolKit.Plugins.AppleClient.Models;

namespace Host.DependencyServices
{
    public sealed class AppleSignInService : IAppleSignInService
    {
        public Task<AppleAccount> SignInAsync()
        {
            var setting = Environment.GetEnvironmentVariable("SIGNIN_ACCOUNT");
            var parts = setting?.Split(';');
            if (parts == null || parts.Length != 4)
            {
                Console.WriteLine("[Apple] sign-in cancelled by the user");
                return Task.FromResult<AppleAccount>(null);
            }

            var account = new AppleAccount
            {
                UserId = parts[0].Trim(),
                Email = parts[1].Trim(),
                Name = (parts[2].Trim() + " " + parts[3].Trim()).Trim()
            };
            Console.WriteLine($"[Apple] signed in as {account.Name} <{account.Email}>");
            return Task.FromResult(account);
        }
    }
}
