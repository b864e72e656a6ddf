/*
 * Runs the user and promo services against an in-process server on a loopback port.
 * InitializeAsync starts the server and points BaseConfig.BaseURI at it, then saves the current
 * user, the access token and the User and Token cache files. The test requests an OTP and reads
 * its code from the server's state. It confirms the code, signs up, reads the user back, posts a
 * promo and fetches that promo both by id and in the user's own list. DisposeAsync stops the
 * server and puts the saved user, token and files back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTO.Auth.SignUpOTP;
using Bridario.MobileApp.Client.Core.DTOs.PromoDTOs;
using Bridario.MobileApp.Client.Core.Models;
using Bridario.MobileApp.Client.Infrastructure.API.Configs;
using Xamarin.Essentials;
using Xunit;

namespace Bridario.MobileApp.Client.Tests
{
    /// <summary>
    /// The user and promo services against the server stand-in: sign-up after the OTP (read from the server's
    /// store, its SMS gateway), then the user and a posted promo come back. It writes the cache, so it runs
    /// with the cache tests.
    /// </summary>
    [Collection("cache")]
    public class UserAndPromoServicesTests : IAsyncLifetime
    {
        static readonly string[] tables = { "User", "Token" };
        /// <summary>
        /// A null value records that the table's file did not exist before the test, so
        /// DisposeAsync deletes any file the test created.
        /// </summary>
        readonly Dictionary<string, byte[]> saved = new Dictionary<string, byte[]>();
        readonly global::Server.ServerState state = new global::Server.ServerState();
        Microsoft.AspNetCore.Builder.WebApplication server;
        User currentUser;
        TokenProperties accessToken;

        static string PathOf(string table) => Path.Combine(FileSystem.AppDataDirectory, "Cache", table + ".json");

        public async Task InitializeAsync()
        {
            Host.Forms.FormsPlatform.Init();
            Xamarin.Forms.DependencyService.Register<AppToolKit.DependencyServices.INetworkServices, Host.DependencyServices.NetworkServices>();
            // Port 0 lets the operating system pick a free port, so the real address is only known
            // from server.Urls after StartAsync.
            server = global::Server.ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" }, state);
            await server.StartAsync();
            BaseConfig.BaseURI = server.Urls.First() + "/v2";

            // Signing up replaces the user and token in memory and in the cache: they are put back after.
            currentUser = AppConfigCurrentUser.CurrentUser;
            accessToken = AppConfigCurrentUser.AccessToken;
            foreach (var table in tables)
                saved[table] = File.Exists(PathOf(table)) ? File.ReadAllBytes(PathOf(table)) : null;
        }

        public async Task DisposeAsync()
        {
            await server.StopAsync();
            AppConfigCurrentUser.CurrentUser = currentUser;
            AppConfigCurrentUser.AccessToken = accessToken;
            foreach (var entry in saved)
            {
                // Writes the saved bytes back, or removes a cache file that only the test
                // produced.
                if (entry.Value != null)
                    File.WriteAllBytes(PathOf(entry.Key), entry.Value);
                else if (File.Exists(PathOf(entry.Key)))
                    File.Delete(PathOf(entry.Key));
            }
        }

        [Fact]
        public async Task SignedUpUserAndPostedPromoComeBack()
        {
            // Always eight characters: Next returns 0 to 999999, and D6 pads it, so 4217 gives
            // 29004217.
            var phone = "29" + new Random().Next(0, 1000000).ToString("D6");
            Assert.True(await AuthServices.RequestOTPAsync(phone));
            string code;
            // Takes state.Sync before reading the server's OTP store; the indexer throws if
            // RequestOTPAsync stored no entry for this phone.
            lock (state.Sync) code = state.SignInOtps[phone].Code;
            Assert.True(await AuthServices.ConfirmOTPAsync(phone, code, null, null));

            Assert.True(await UserServices.SignUpAsync(new SignUpUserRequest
            {
                PhoneNumber = phone, FirstName = "Amel", LastName = "Ben Salah", Type = UserType.User, SelectedCategoriesId = new List<int>(),
                Address = new Address { Type = AddressType.Home, FullAddress = "Tunis", Country = "Tunisia", City = "Tunis", Latitude = 36.8, Longitude = 10.18 },
            }));

            var user = await UserServices.GetUserAsync(forceRefresh: true);
            Assert.NotNull(user);
            Assert.Equal(phone, user.PhoneNumber);
            Assert.Equal("Amel", user.FirstName);

            // The promo is posted under the id of the user just read back, which the ProviderId
            // check below depends on.
            var posted = await PromoServices.PostPromoAsync(new PostPromoRequest
            {
                UserId = user.Id, PromoName = "Plumbing check", RegularPrice = 60, Price = 45, Description = "Half price this week",
                FullAddress = "Tunis", AddressLatitude = 36.8, AddressLongitude = 10.18, PromoServiceCategoryId = 1,
                Pictures = new List<PostPromoPictureRequest>(),
            });
            Assert.NotNull(posted);

            var promo = await PromoServices.GetDetailedByIdAsync(posted.Id);
            Assert.NotNull(promo);
            Assert.Equal("Plumbing check", promo.PromoName);
            Assert.Equal(user.Id, promo.ProviderId);
            // The new promo must also appear in the Data of the user's own promos for argument 1.
            Assert.Contains((await PromoServices.GetMyPromosAsync(1)).Data, p => p.Id == posted.Id);
        }
    }
}
