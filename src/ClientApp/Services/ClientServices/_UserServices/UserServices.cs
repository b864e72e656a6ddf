/*
 * Static async helpers for the client app's user features that sit between the UI and
 * UserController. They keep the in-memory user (AppConfigCurrentUser.CurrentUser) and the local
 * cache tables in step with what the server returns. Reads usually look first in memory, then in
 * the cache, then call the API. Writes that succeed store the returned object in memory and in the
 * User cache table. Most methods first check network access, read the status code, and report any
 * exception to TrackServices, returning null or false, so callers see a failure value instead of
 * an exception. Several methods call GetUserAsync to get the current user or its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.Models;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers.UserController;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTO.Auth.SignUpOTP;

using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs;
using Bridario.MobileApp.Client.Infrastructure.API;

namespace Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices
{
    using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
    /// <summary>
    /// Method to use in all User forms around the project
    /// </summary>
    public static class UserServices
    {
        #region GET - USER


        /// <summary>
        /// get cached User data OR saved data on db OR fetch if none available
        /// higher chance to fetch latest data
        /// </summary>
        /// <param name="forceRefresh">Send true to skip the cached data and fetch from the API</param>
        /// <returns> model of User</returns>
        public static async Task<User> GetUserAsync(bool forceRefresh = false)
        {
            // Lookup order without forceRefresh: in-memory user, then the cached User table, then
            // the API. With forceRefresh, memory and cache are read only to find the id to fetch.
            try
            {

                // Temporary accounts always get the in-memory user, even when forceRefresh is
                // true, so they never reach the cache or the API.
                if (AppConfigCurrentUser.IsTempAccount)
                    return AppConfigCurrentUser.CurrentUser;

                if (!forceRefresh)
                {
                    // An Id of Guid.Empty means no user is loaded in memory. Any other Id ends the
                    // lookup here.
                    if (AppConfigCurrentUser.CurrentUser.Id != Guid.Empty)
                        return AppConfigCurrentUser.CurrentUser;

                    // A cached user found here is returned without being copied into
                    // AppConfigCurrentUser.CurrentUser, so memory stays empty until a later API
                    // fetch or write sets it.
                    var user = await CacheServices<User>.GetDataAsync(DataTableName.User);
                    if (user != null)
                        return user;
                }

                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    // Works out which user to fetch. Example: forceRefresh is true, CurrentUser.Id
                    // is empty and the cache holds a user with id X, so X is requested from the
                    // API.
                    Guid userId = Guid.Empty;
                    if (AppConfigCurrentUser.CurrentUser.Id != Guid.Empty)
                        userId = AppConfigCurrentUser.CurrentUser.Id;
                    else
                    {
                        var user = await CacheServices<User>.GetDataAsync(DataTableName.User);
                        if (user != null)
                            userId = user.Id;
                    }

                    // With no id in memory or in the cache, no request is made and the method ends
                    // by returning null.
                    if (userId != Guid.Empty)
                    {
                        var response = await UserController.GetUserByIdAsync(userId);
                        // A 500 returns null at once. Any other code except 200 also reaches the
                        // final return null, so callers cannot tell the two apart.
                        if (response == null || response.Status.Code == 500)
                            return null;

                        if (response.Status.Code == 200)
                        {
                            // The response is cast to the typed wrapper. If the cast fails, the
                            // exception goes to the catch block and the result is null.
                            var resObj = (GlobalResponse<User>)response;
                            // The cache is written before memory is updated. If the cache write
                            // throws, CurrentUser keeps its old value and null is returned.
                            await CacheServices<object>.PostDataAsync(resObj.Object, DataTableName.User);
                            AppConfigCurrentUser.CurrentUser = resObj.Object;

                            return resObj.Object;
                        }
                    }

                }
            }
            catch (Exception er)
            {
                // Any exception from the steps above is tracked and turns into a null result at
                // the end of the method.
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(GetUserAsync));
            }

            return null;
        }


        /// <summary>
        /// fetch the abbreviated User data from the API
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <returns> abbreviated model of User</returns>
        public static async Task<GetUserAbbreviatedByIdResponse> GetAbbreviatedUserByIdAsync(Guid userId)
        {
            // No cache is involved. Only a 200 response gives an object; being offline or getting
            // any other status gives null.
            try
            {
             
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await UserController.GetAbbreviatedUserByIdAsync(userId);
                    if (response.Status.Code == 200)
                        return ((GlobalResponse<GetUserAbbreviatedByIdResponse>)response).Object;
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(GetUserAsync));
            }

            return null;
        }



        /// <summary>
        /// get the current address of the User, else the home address, else the first one
        /// </summary>
        /// <returns> model of Address</returns>
        public static async Task<Address> GetUserAddressAsync()
        {
            try
            {
                // Uses GetUserAsync without forceRefresh, so the addresses come from memory or the
                // cache whenever either one holds a user.
                var user = await GetUserAsync();
                // Address priority is the one marked Current, then the first Home address, then
                // the first in the list. Example: [Home/NotCurrent, Work/Current] returns Work.
                var addressCurrnet = user.Addresses.FirstOrDefault(a => a.Status == AddressStatus.Current);
                if (addressCurrnet != null)
                    return addressCurrnet;

                // Only reached when no address is marked Current. The first Home address wins,
                // even if several exist.
                var addressHome = user.Addresses.FirstOrDefault(a => a.Type == AddressType.Home);
                if (addressHome != null)
                    return addressHome;

                // FirstOrDefault gives null for an empty address list, and that null is returned
                // as is.
                var addressFirst = user.Addresses.FirstOrDefault();
                return addressFirst;
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(GetUserAddressAsync));
            }

            return null;
        }

        #endregion

        #region PUT - USER


        /// <summary>
        /// put User info by new model and cache it
        /// </summary>
        /// <param name="reqModel">PUT req model</param>
        /// <returns>response bool</returns>
        public static async Task<bool> PutUserInfoAsync(PutUserInfoRequest reqModel)
        {
            try
            {
                // Offline gives false without any request. The server's updated user replaces both
                // the in-memory and the cached user.
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await UserController.PutUserInfoAsync(reqModel);
                    if (response == null || response.Status.Code == 500)
                        return false;

                    if (response.Status.Code == 200)
                    {
                        var resObj = (GlobalResponse<User>)response;

                        // A 200 with a null object still counts as success (true) but leaves
                        // memory and the cache unchanged.
                        if (resObj.Object != null)
                        {
                            // Memory is set before the cache here, so a failing cache write still
                            // leaves CurrentUser updated, although the method then returns false.
                            AppConfigCurrentUser.CurrentUser = resObj.Object;
                            await CacheServices<object>.PostDataAsync(resObj.Object, DataTableName.User);
                        }

                        return true;
                    }
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PutUserInfoAsync));
            }

            return false;
        }


		/// <summary>
		/// Returns to user mode from provider mode
		/// </summary>
		/// <param name="userId">User id</param>
		/// <returns></returns>
		public static async Task<bool> ReturnToUserAsync(Guid userId)
        {
			try
			{
				// Same pattern as PutUserInfoAsync: the server returns the user record that the
				// app then holds in memory and in the cache.
				if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
				{
					var response = await UserController.ReturnToUserAsync(userId);
					if (response == null || response.Status.Code == 500)
						return false;

					if (response.Status.Code == 200)
					{
						var resObj = (GlobalResponse<User>)response;

						// A null object with a 200 still returns true, with no change to the local
						// user.
						if (resObj.Object != null)
						{
							AppConfigCurrentUser.CurrentUser = resObj.Object;
							await CacheServices<object>.PostDataAsync(resObj.Object, DataTableName.User);
						}

						return true;
					}
				}
			}
			catch (Exception er)
			{
				AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(ReturnToUserAsync));
			}

			return false;
		}


		#endregion

		#region POST - USER


		/// <summary>
		/// post User info by new model and save the returned user and token
		/// </summary>
		/// <param name="reqModel">POST req model</param>
		/// <returns>response bool</returns>
		public static async Task<bool> SignUpAsync(SignUpUserRequest reqModel)
        {
            try
            {
                // Sign-up only works online. Offline gives false and nothing is stored.
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await UserController.SignUpAsync(reqModel);
                    if (response == null || response.Status.Code == 500)
                        return false;

                    // Sign-up success is 201 Created only. A 200 or any other code gives false,
                    // and nothing is saved.
                    if (response.Status.Code == 201)
                    {
                        var resObj = (GlobalResponse<SignUpUserResponse>)response;

                        // Hands the new user and its access token to the shared SaveInfo helper
                        // rather than writing the cache here.
                        _SharedMethodServices.SaveInfo(resObj.Object.User, resObj.Object.AccessToken);

                        return true;
                    }
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(SignUpAsync));
            }

            return false;
        }
        #endregion

        #region others


        /// <summary>
        /// get User Assess Token for current user if exist
        /// </summary>
        /// <returns></returns>
        public static async Task<TokenProperties> GetUserTokenAsync()
        {
            // Has no try/catch, unlike most methods here, so exceptions from the cache reach the
            // caller.
            return await CacheServices<TokenProperties>.GetDataAsync(DataTableName.Token);
        }


        /// <summary>
        /// put User data by id and propertyName (FirstName, LastName, PhoneNumber, Email or Password)
        /// </summary>
        /// <param name="id">User ID</param>
        /// <param name="propertyName">FirstName, LastName, Email, Password or PhoneNumber</param>
        /// <param name="value">input value</param>
        /// <param name="type">string, bool, double or int</param>
        /// <returns>Boolean</returns>
        public static async Task<bool> PutUserByPropertyAsync(Guid id, string propertyName, string value, string type)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    // The property name, value and type strings go to the controller unchanged,
                    // with no checks here.
                    var response = await UserController.PutUserByPropertyAsync(id, propertyName, value, type);
                    if (response == null || response.Status.Code == 500)
                        return false;

                    // Success returns true without updating CurrentUser or the cache. A caller
                    // that needs the changed field locally must call GetUserAsync(true).
                    if (response.Status.Code == 200)
                    {
                        var resObj = (GlobalResponse<User>)response;
                        return true;
                    }
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PutUserInfoAsync));
            }

            return false;
        }


		#region Adress
        /// <summary>
        /// Update Current Address
        /// </summary>
        /// <param name="reqModel"></param>
        /// <returns></returns>
		public static async Task<bool> PutCurrentAddressAsync(Core.DTOs.ClientDTO.UserDTOs.Address.PutCurrentAddressRequest reqModel)
		{
			try
			{
				if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
				{
					// The server only confirms the change. The local address flags are then
					// updated here instead of being reloaded from the API.
					var response = await UserController.PutCurrentAddressAsync(reqModel);
					if (response == null || response.Status.Code == 500)
						return false;

					if (response.Status.Code == 200)
					{
						// When GetUserAsync returns the in-memory user, the loop below changes
						// that same object, so CurrentUser is updated without a new assignment.
						var user = await GetUserAsync();

                        //Set last Address to be not current
                        foreach (var address in user.Addresses)
                            address.Status = AddressStatus.NotCurrent;

                        // After the loop, only the address whose Id matches reqModel.AddressId is
                        // Current. Example: addresses A(Current), B; request for B leaves A
                        // NotCurrent and B Current.
                        user.Addresses.FirstOrDefault(a => a.Id == reqModel.AddressId).Status = AddressStatus.Current;

                        // Only the cache is written here. The in-memory copy is already changed
                        // when it was the source, as noted above.
                        await CacheServices<object>.PostDataAsync(user, DataTableName.User);

						return true;
					}
				}
			}
			catch (Exception er)
			{
				AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PutUserInfoAsync));
			}

			return false;
		}

		/// <summary>
		/// Update or enter a new/updated address associated with the user
		/// </summary>
		/// <param name="reqModel"></param>
		/// <returns></returns>
		public static async Task<bool> PutUserAddressesAsync(Core.DTOs.ClientDTO.UserDTOs.Address.PutAddressesRequest reqModel)
		{
			try
			{
				if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
				{
					// On success the server sends back the user's full address list, which
					// replaces the local one.
					var response = await UserController.PutUserAddressesAsync(reqModel);
					if (response == null || response.Status.Code == 500)
						return false;

					if (response.Status.Code == 200)
					{
						var resObj = (GlobalResponse<Core.DTOs.ClientDTO.UserDTOs.Address.PutAddressesResponse>)response;

						if (resObj.Object != null)
						{
							var user = await GetUserAsync();

							// The whole local address list is replaced, not merged. Any address
							// the server omits is dropped locally.
							user.Addresses = resObj.Object.Addresses.ToList();
							// Assigning CurrentUser also covers the case where GetUserAsync
							// returned the cached user rather than the in-memory one.
							AppConfigCurrentUser.CurrentUser = user;
							await CacheServices<object>.PostDataAsync(user, DataTableName.User);
						}

						return true;
					}
				}
			}
			catch (Exception er)
			{
				AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PutUserAddressesAsync));
			}

			return false;
		}
		#endregion

		#region Can Do

		public static async Task<bool> PutCanDoAsync(Core.DTOs.ClientDTO.UserDTOs.CanDo.PutCanDoRequest reqModel)
		{
			try
			{
				if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
				{
					// Same write pattern as PutUserInfoAsync: a 200 with a user object replaces
					// the user in memory and in the cache.
					var response = await UserController.PutCanDoAsync(reqModel);
					if (response == null || response.Status.Code == 500)
						return false;

					if (response.Status.Code == 200)
					{
						var resObj = ((GlobalResponse<User>)response);

						// A null object with a 200 still returns true and leaves the local user as
						// it was.
						if (resObj.Object != null)
						{
							AppConfigCurrentUser.CurrentUser = resObj.Object;
							await CacheServices<object>.PostDataAsync(resObj.Object, DataTableName.User);
						}

						return true;
					}
				}
			}
			catch (Exception er)
			{
				AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PutUserInfoAsync));
			}

			return false;
		}
		#endregion


		#region Identity


		/// <summary>
		/// post identity verification request and mark the cached User as in process
		/// </summary>
		/// <param name="reqModel">POST req model</param>
		/// <returns>response bool</returns>
		public static async Task<bool> PostIdenityRequestAsync(Core.DTOs.ClientDTO.UserDTOs.VerifyIdenity.PostIdenityReqRequest reqModel)
		{
			try
			{
				if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
				{
					// Identity requests succeed only on 201. Other codes, or being offline, give
					// false.
					var response = await UserController.PostIdenityRequestAsync(reqModel);
					if (response == null || response.Status.Code == 500)
						return false;

                    if(response.Status.Code == 201)
                    {
                        var user = await GetUserAsync();
						// Only the local status is set to InProcess; the server's own user record
						// is not fetched. It stays this way until a later API refresh replaces the
						// user.
						user.IdentityStatus = IdentityStatus.InProcess;
						AppConfigCurrentUser.CurrentUser = user;

						await CacheServices<object>.PostDataAsync(user, DataTableName.User);
                        return true;
					}
				}
			}
			catch (Exception er)
			{
				AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PutUserInfoAsync));
			}

			return false;
		}

		#endregion


		#region User Profile


		/// <summary>
		/// get cached PreviousUserEntity data
		/// </summary>
		/// <returns>PreviousUserEntity</returns>
		public static async Task<Shared.Entities.PreviousUserEntity> GetPreviouseUserModelCacheAsync()
        {
            try
            {
                // Reads the userProfile table. The result is whatever was last stored there, or
                // whatever the cache returns when nothing was stored.
                return await CacheServices<Shared.Entities.PreviousUserEntity>.GetDataAsync(DataTableName.userProfile);
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PutUserInfoAsync));
            }

            return null;
        }


		#endregion

		#endregion



		#region Notification


		/// <summary>
		/// Gets the User Notifications
		/// </summary>
		/// <param name="userId">User ID</param>
		/// <returns></returns>
		public static async Task<Shared.Models.PagedResponse<Core.AggregateModels.ActivityAggregateModels.Activity>> GetNotificationsAsync(Guid userId, int pageNumber, bool forceRefresh = true)
		{
			try
			{
                // forceRefresh defaults to true here. When it is false, the cached page is
                // returned as is, with no API fallback even if the cache is empty.
                if (!forceRefresh)
                    return await CacheServices<Shared.Models.PagedResponse<Core.AggregateModels.ActivityAggregateModels.Activity>>.GetDataAsync(DataTableName.Notification);


                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
				{
					// The page size is fixed at 40. pageNumber is passed through unchanged.
					var response = await UserController.GetNotificationsAsync(userId, pageNumber, 40);
					if (response != null && response.Status.Code == 200)
                    {
						var resObj = (GlobalResponse<Shared.Models.PagedResponse<Core.AggregateModels.ActivityAggregateModels.Activity>>)response;
						// The fetched page is cached under the Notification table before being
						// returned.
						await CacheServices<object>.PostDataAsync(resObj.Object, DataTableName.Notification);

						return resObj.Object;
					}
				}
			}
			catch (Exception er)
			{
				AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(GetNotificationsAsync));
			}

			return null;
		}


		/// <summary>
		/// Gets the count of unread User Notifications
		/// </summary>
		/// <param name="userId">User ID</param>
		/// <returns></returns>
		public static async Task<int> GetUnreadedNotificationAsync(Guid userId)
		{
			// Has no network check and no try/catch. The count and any exception come straight
			// from the controller.
			return await UserController.GetUnreadedNotificationAsync(userId);
		}

		#endregion



		#region Call

		/// <summary>
		/// Post Call to call a user
		/// </summary>
		/// <param name="model">Call model</param>
		/// <param name="phoneNumber">User phoneNumber</param>
		/// <param name="picture">User Profile image url</param>
		public static async Task<Core.DTOs.ClientDTO.UserDTOs.Provider.PostCallResponse> PostCallAsync(Core.DTOs.ClientDTO.UserDTOs.Provider.PostCallRequest model, string phoneNumber, string picture)
		{
			try
			{
				//Preview Call Btn will use this list so need to store it in the device
				var calledRecently = await CacheServices<List<GetCalledByCallsResponse>>.GetDataAsync(DataTableName.CalledRecently);
				// With nothing cached yet, a new list is started, so the first call creates the
				// table.
				if (calledRecently == null)
					calledRecently = new List<GetCalledByCallsResponse>();

				// The call is recorded locally before the API request. It stays in the list even
				// when the device is offline or the request fails.
				calledRecently.Add(new GetCalledByCallsResponse
				{
					CallDate = model.CallDate,
					CalledWhoUserId = model.CalledWhoUserId,
					CalledWhoUserPhoneNumber = phoneNumber,
					CalledWhoUserPicture = picture,
				});

				// There is no duplicate check, so calling the same user twice adds two entries.
				await CacheServices<object>.PostDataAsync(calledRecently, DataTableName.CalledRecently);

				//Post Call
				if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
				{
					var response = await UserController.PostCallAsync(model);
					if (response != null)
					{
						// Both 200 and 201 count as success. Any other code, or being offline,
						// returns null, although the local list already holds the new entry.
						if (response.Status.Code == 200 || response.Status.Code == 201)
							return (response as GlobalResponse<Core.DTOs.ClientDTO.UserDTOs.Provider.PostCallResponse>).Object;
					}
				}
			}
			catch (Exception er)
			{
				AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PostCallAsync));
			}

			return null;
		}


		/// <summary>
		/// Gets the User called Recently
		/// </summary>
		/// <param name="forceRefresh">Send false to load from local storage or true to load from API</param>
		/// <returns>List of User info</returns>
		public static async Task<List<GetCalledByCallsResponse>> GetRecentCalledAsync(bool forceRefresh = false)
		{
			try
			{
				// Temporary accounts have no recent-call history and always get null.
				if (AppConfigCurrentUser.IsTempAccount)
					return null;

				if (!forceRefresh)
				{
					// The cached list may include entries that PostCallAsync appended locally but
					// that never reached the server.
					var user = await CacheServices<List<GetCalledByCallsResponse>>.GetDataAsync(DataTableName.CalledRecently);
					if (user != null)
						return user;
				}

				if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
				{
					var user = await GetUserAsync();
					// Always requests page 1 with 15 items for the current user, whose id comes
					// from GetUserAsync.
					var response = await UserController.GetRecentCalledAsync(user.Id, 1, 15);

					if (response.Status.Code == 200)
					{
						var resObj = (GlobalResponse<Shared.Models.PagedResponse<GetCalledByCallsResponse>>)response;

						// Sorted newest first by CallDate before caching. Entries appended later
						// by PostCallAsync go to the end of the list, so it is not kept in this
						// order.
						resObj.Object.Data = resObj.Object.Data.OrderByDescending(p => p.CallDate).ToList();

						//cache the recent calls list
						await CacheServices<object>.PostDataAsync(resObj.Object.Data, DataTableName.CalledRecently);
						return resObj.Object.Data;
					}
				}
			}
			catch (Exception er)
			{
				AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(GetRecentCalledAsync));
			}

			return null;
		}
		#endregion

		#region Post Sharing

		/// <summary>
		/// Update profile sharing count
		/// </summary>
		/// <param name="model">Shared profile model</param>
		public static async Task PostShareProfileAsync(Core.DTOs.ClientDTO.UserDTOs.Provider.PostSharedProfileRequest model)
		{
			try
			{ 
				// The controller's response is ignored. Callers get no result either way, and
				// being offline silently does nothing.
				if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
					await UserController.PostShareProfileAsync(model);

			}
			catch (Exception er)
			{
				AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PostShareProfileAsync));
			}
		}

		#endregion

		#region Report Provider

		/// <summary>
		/// Report User
		/// </summary>
		/// <param name="reqModel"></param>
		/// <returns></returns>

		public static async Task<bool> PostReportAsync(Core.DTOs.ClientDTO.UserDTOs.Provider.PostReportRequest reqModel)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await UserController.PostReportAsync(reqModel);

                    // Reports count as successful only on 201 Created.
                    if (response != null && response.Status.Code == 201)
                    {
                        return true;
                    }
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PostReportAsync));
            }

            return false;
        }


        #endregion

        #region Rate


        /// <summary>
        /// fetch the Rate by id from the API
        /// </summary>
        /// <param name="rateId">Rate ID</param>
        /// <returns> model of Rate</returns>
        public static async Task<Core.DTOs.ClientDTO.UserDTOs.Rate.GetRateItemResponse> GetRateByIdAsync(int rateId)
        {
            try
            {

                // Network only, with no cache. A 200 gives the rate; anything else, or being
                // offline, gives null.
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await UserController.GetRateByIdAsync(rateId);
                    if (response.Status.Code == 200)
                        return ((GlobalResponse<Core.DTOs.ClientDTO.UserDTOs.Rate.GetRateItemResponse>)response).Object;
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(GetUserAsync));
            }

            return null;
        }

        /// <summary>
        /// Post User Rate
        /// </summary>
        /// <param name="reqModel"></param>
        /// <returns></returns>

        public static async Task<bool> PostRateAsync(Core.DTOs.ClientDTO.UserDTOs.Rate.PostRateRequest reqModel)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await UserController.PostRateAsync(reqModel);

                    // New rates succeed only on 201 Created.
                    if (response != null && response.Status.Code == 201)
                    {
                        return true;
                    }
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PostRateAsync));
            }

            return false;
        }


        public static async Task<bool> PutRateAsync(Core.DTOs.ClientDTO.UserDTOs.Rate.PutRateRequest reqModel)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await UserController.PutRateAsync(reqModel);

                    // Updates succeed only on 200.
                    if (response != null && response.Status.Code == 200)
                    {
                        return true;
                    }
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PutRateAsync));
            }

            return false;
        }


        public static async Task<bool> DeleteRateAsync(int rateId)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await UserController.DeleteRateAsync(rateId);

                    // Deletes succeed only on 200.
                    if (response != null && response.Status.Code == 200)
                        return true;
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PutRateAsync));
            }

            return false;
        }


        public static async Task<bool> IsAlreadyRatedAsync(Guid providerId)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    // The current user's id comes from GetUserAsync, so it can come from memory or
                    // the cache without a fresh fetch.
                    var user = await GetUserAsync();
                    var response = await UserController.IsAlreadyRatedAsync(providerId, user.Id);

                    if (response != null && response.Status.Code == 200)
                        return ((GlobalResponse<bool>)response).Object;
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PutRateAsync));
            }

            // Being offline, an error or any status other than 200 all give true. So when the
            // state cannot be confirmed, the provider is treated as already rated.
            return true;
        }






        #endregion



        #region Favourite Providers

        /// <summary>
        /// Gets the Favourite Providers
        /// </summary>
        /// <param name="forceRefresh">Send false to load from local storage or true to load from API</param>
        /// <returns>List of Favourite Providers</returns>
        public static async Task<List<Core.DTOs.ClientDTO.UserDTOs.Provider.GetFavouriteProvidersByUserIdResponse>> GetFavouriteProvidersAsync(Guid userId, bool forceRefresh = false)
        {
            try
            {
                // Not forcing a refresh returns the cache only, even if it holds nothing. There is
                // no API fallback.
                if (!forceRefresh)
                    return await CacheServices<List<Core.DTOs.ClientDTO.UserDTOs.Provider.GetFavouriteProvidersByUserIdResponse>>.GetDataAsync(DataTableName.FavouriteProviders);

                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await UserController.GetFavouriteProvidersAsync(userId);
                    if (response != null &&  response.Status.Code == 200)
                    {
                        var resObj = ((GlobalResponse<List<Core.DTOs.ClientDTO.UserDTOs.Provider.GetFavouriteProvidersByUserIdResponse>>)response);
                        // The server's list replaces the cached one entirely before being
                        // returned.
                        await CacheServices<object>.PostDataAsync(resObj.Object, DataTableName.FavouriteProviders);
                        return resObj.Object;
                    }
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(GetFavouriteProvidersAsync));
            }

            return null;
        }


        /// <summary>
        /// Adds a new Favourite Provider
        /// </summary>
        /// <param name="userId">UserId</param>
        /// <param name="providerId">ProviderId</param>
        /// <returns>List of updated Favourite Providers</returns>
        public static async Task<List<Core.DTOs.ClientDTO.UserDTOs.Provider.GetFavouriteProvidersByUserIdResponse>> PostFavouriteProviderAsync(Guid userId, Guid providerId)
        {
            try
            { 
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    // The request is built from the two ids. On 201 the server returns the whole
                    // updated favourites list, which replaces the cache.
                    var response = await UserController.PostFavouriteProviderAsync(new Core.DTOs.ClientDTO.UserDTOs.Provider.FavouriteProviderRequest { UserId = userId, ProviderId = providerId });
                    if (response != null &&  response.Status.Code == 201)
                    {
                        var resObj = ((GlobalResponse<List<Core.DTOs.ClientDTO.UserDTOs.Provider.GetFavouriteProvidersByUserIdResponse>>)response);
                        await CacheServices<object>.PostDataAsync(resObj.Object, DataTableName.FavouriteProviders);
                        return resObj.Object;
                    }
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PostFavouriteProviderAsync));
            }

            return null;
        }


        /// <summary>
        /// Removes the specified Favourite Provider
        /// </summary>
        /// <param name="userId">UserId</param>
        /// <param name="providerId">ProviderId</param>
        /// <returns>List of updated Favourite Providers</returns>
        public static async Task<List<Core.DTOs.ClientDTO.UserDTOs.Provider.GetFavouriteProvidersByUserIdResponse>> DeleteFavouriteProviderAsync(Guid userId, Guid providerId)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    // On 200 the updated list after removal replaces the cached list, the same as
                    // when adding.
                    var response = await UserController.DeleteFavouriteProviderAsync(userId, providerId);
                    if (response != null &&  response.Status.Code == 200)
                    {
                        var resObj = ((GlobalResponse<List<Core.DTOs.ClientDTO.UserDTOs.Provider.GetFavouriteProvidersByUserIdResponse>>)response);
                        await CacheServices<object>.PostDataAsync(resObj.Object, DataTableName.FavouriteProviders);
                        return resObj.Object;
                    }
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(DeleteFavouriteProviderAsync));
            }

            return null;
        }


		#endregion

		#region Called Providers

        /// <summary>
        /// Stored only on the device with no API call, and used later by the call button.
        /// </summary>
        public static async Task StoreCalledProvidersAsync(ClientApp.Models.ProviderRecentCalledItem providerItem)
        {
            try
            {
                //call btn will use this list so need to store it in the device
                var calledRecently = await CacheServices<List<ClientApp.Models.ProviderRecentCalledItem>>.GetDataAsync(DataTableName.LastCalledProviders);
                if (calledRecently == null)
                    calledRecently = new List<ClientApp.Models.ProviderRecentCalledItem>();

                // Duplicates are detected by Id, and the first stored item wins. Example: if an
                // item with Id X is already present, a newer X item is not added and the old
                // details stay.
                if (!calledRecently.Any(p => p.Id == providerItem.Id))
                    calledRecently.Add(providerItem);

                // The list is written back even when nothing was added.
                await CacheServices<object>.PostDataAsync(calledRecently, DataTableName.LastCalledProviders);
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(StoreCalledProvidersAsync));
            }
        }


        /// <summary>
        /// Returns the LastCalledProviders table as cached. Items are in the order they were first
        /// stored.
        /// </summary>
        public static async Task<List<ClientApp.Models.ProviderRecentCalledItem>> GetPreviewsCalledProviderAsync()
        {
			try
            {
                return await CacheServices<List<ClientApp.Models.ProviderRecentCalledItem>>.GetDataAsync(DataTableName.LastCalledProviders);
            }
			catch (Exception er)
			{
				AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(GetPreviewsCalledProviderAsync));
			}

            return null;
		}


		public static async Task ClearPreviewsCalledProviderAsync()
		{
			try
			{
                var calledRecently = await CacheServices<List<ClientApp.Models.ProviderRecentCalledItem>>.GetDataAsync(DataTableName.LastCalledProviders);
                // Writing null into the table is how the list is cleared. A later
                // StoreCalledProvidersAsync then starts a new list.
                await CacheServices<object>.PostDataAsync(null, DataTableName.LastCalledProviders);
			}
			catch (Exception er)
			{
				AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(ClearPreviewsCalledProviderAsync));
			}
        }

        #endregion

        /// <summary>
        /// Builds the request from the call id and the new status. Only a 200 counts as success;
        /// offline or any other code gives false.
        /// </summary>
        public static async Task<bool> PutMatchingStatusAsync(int callId, Core.DTOs.ClientDTO.UserDTOs.Provider.MatchingStatus matchingStatus)
        {
            try
            {
                if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
                {
                    var response = await UserController.PutMatchingStatusAsync(new Core.DTOs.ClientDTO.UserDTOs.Provider.PutCallMatchingStatusRequest { Id = callId, MatchingStatus = matchingStatus});

                    if (response != null && response.Status.Code == 200)
                        return true;
                }
            }
            catch (Exception er)
            {
                AppServices.TrackServices.TrackException(er, nameof(UserServices), nameof(PutMatchingStatusAsync));
            }

            return false;
        }
    }
}
