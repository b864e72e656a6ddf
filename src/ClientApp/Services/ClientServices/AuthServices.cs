/*
 * Wraps the authentication API calls for the mobile client and turns each reply into a bool or a
 * status string, writing the results into app config and the local cache. OTP sign-in,
 * phone-number change, attribute sign-in and sign-in from a cached previous profile all end by
 * storing the signed-in user, either through _SharedMethodServices.SaveInfo or by writing the User
 * cache table directly. RenewTokenAsync and LogOutAsync work on that stored state: the first reads
 * the user and the cached token, the second deletes the Token and User entries. Inside their try
 * blocks the methods catch exceptions, report them to TrackServices and return a failure value
 * instead of throwing.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTO.Auth.SignIn;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Auth;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Auth.SignIn;
using Bridario.MobileApp.Client.Core.Models;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.ClientControllers;
using Bridario.MobileApp.Client.Infrastructure.API.Models;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Bridario.MobileApp.Client.Shared.Entities;
using Bridario.MobileApp.Client.Shared.Enums;
using System;
using System.Threading.Tasks;

namespace Bridario.MobileApp.Client.ClientApp.Services.ClientServices
{
    using AppServices = Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
    /// <summary>
    /// The class holds no fields; the state these methods read and write lives in AppConfigAuth,
    /// AppConfigCurrentUser and the cache tables.
    /// </summary>
    public static class AuthServices
    {
        /// <summary>
        /// Request otp to phone number and save whether the user already exists
        /// </summary>
        public static async Task<bool> RequestOTPAsync(string phoneNumber)
        {
            // When the network check fails, false is returned without sending any request.
            if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
            {
                try
                {
                    //Send api request
                    var response = await AuthController.RequestOTPAsync(phoneNumber);
                    //If response is exist
                    if (response != null && response is GlobalResponse<bool>)
                    {
                        //Save if user is exist
                        AppConfigAuth.IsUserExist = ((GlobalResponse<bool>)response).Object;
                        // Reached only for a GlobalResponse<bool>; any other reply type, such as
                        // an error response, leaves AppConfigAuth.IsUserExist unchanged and falls
                        // through to false.
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    AppServices.TrackServices.TrackException(ex, "AuthServices", "RequestOTPAsync");
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the OTP with the server and signs the user in; unlike RequestOTPAsync it sends
        /// the request without a network check first. The reply type picks the outcome, tested in
        /// the order below.
        /// </summary>
        public static async Task<bool> ConfirmOTPAsync(string phoneNumber, string otpCode, string appleId, string email)
        {
            try
            {
                //Send api request
                var response = await AuthController.ConfirmOTPAsync(new ConfirmOTPRequest(phoneNumber, otpCode, appleId, email));
                //If response is exist
                if (response != null)
                {
                    // An error reply is shown to the user as a warning toast with the server's
                    // message, and nothing is saved.
                    if (response is SimpleErrorResponse)
                    {
                        //Show to the user
                        await AppServices.ToastServices.DisplayToastAsync(((SimpleErrorResponse)response).MsgException, InfoType.Warrning);
                        return false;
                    }
                    else if (response is GlobalResponse<SignInResponse>)
                    {
                        // A sign-in payload carries both the user and the access token, and both
                        // are handed to SaveInfo together.
                        var responseSignIn = ((GlobalResponse<SignInResponse>)response).Object;
                        //Save user info and set token to the controller
                        _SharedMethodServices.SaveInfo(responseSignIn.User, responseSignIn.AccessToken);
                        return true;
                    }
                    else if (response.Result == ResponseResult.Success)
                    {
                        // Any other reply whose Result is Success also counts as success, but no
                        // user or token is stored on this path.
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, "AuthServices", "ConfirmOTPAsync");
            }
            return false;
        }

        /// <summary>
        /// Returns a string, not a bool: the server's MsgException for an error reply, "success"
        /// for any other non-null reply, and "faild" when offline, when the reply is null or when
        /// the call throws. Callers have to compare against these exact literals.
        /// </summary>
        public static async Task<string> RequestChangePhoneNumberOTPAsync(string phoneNumber)
        {
            if (await AppServices.GlobalServices.IsNetworkAccessOpen(true))
            {
                try
                {
                    //Send api request
                    var response = await AuthController.RequestChangePhoneNumberOTPAsync(phoneNumber);
                    //If response is exist
                    if (response != null)
                    {
                        if (response is SimpleErrorResponse)
                        {
                            //Show to the user
                            return ((SimpleErrorResponse)response).MsgException;
                        }
                        else
                            return "success";
                    }
                }
                catch (Exception ex)
                {
                    AppServices.TrackServices.TrackException(ex, "AuthServices", "RequestOTPAsync");
                }
            }
            return "faild";
        }

        /// <summary>
        /// Moves the signed-in user to a new phone number. The current user is read first because
        /// the request needs the previous number; if GetUserAsync yields null, reading PhoneNumber
        /// throws, the exception is tracked and false is returned.
        /// </summary>
        public static async Task<bool> ConfirmChangePhoneNumberOTPAsync(string phoneNumber,string otpCode)
        {
            try
            {
                var user = await _UserServices.UserServices.GetUserAsync(false);
                //Send api request
                var response = await AuthController.ConfirmChangePhoneNumberOTPAsync(new ConfirmChangePhoneNumebrOTPRequest
                {
                    NewPhoneNumber = phoneNumber,
                    PreviousPhoneNumber = user.PhoneNumber,
                    CodeOTP=otpCode,
                });
                //If response is exist
                if (response != null)
                {
                    // An error reply returns false without showing anything, unlike
                    // ConfirmOTPAsync which shows a toast.
                    if (response is SimpleErrorResponse)
                        return false;
                    else if (response is GlobalResponse<User>)
                    {
                        var responseUser = ((GlobalResponse<User>)response).Object;

                        // The returned user replaces the in-memory current user and then the
                        // cached User entry, so both hold the new phone number.
                        AppConfigCurrentUser.CurrentUser = responseUser;
                        await CacheServices<dynamic>.PostDataAsync(responseUser, DataTableName.User);
                        return true;
                    }
                    else if (response.Result == ResponseResult.Success)
                    {
                        // A success result without a User payload still returns true, but neither
                        // the in-memory user nor the cache is updated, so both keep the previous
                        // number.
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, "AuthServices", "ConfirmOTPAsync");
            }
            return false;
        }
        /// <summary>
        /// Login with email or id
        /// </summary>
        public static async Task<bool> SignInPerAttributeAsync(string attribute, AuthType authType = AuthType.Email)
        {
            // Success is judged by status code 200 alone, after which the reply is cast to
            // GlobalResponse<SignInResponse>; a 200 reply of any other type throws
            // InvalidCastException, which the catch turns into false. authType defaults to Email.
            try
            {
                //Send api request
                var response = await AuthController.SignInPerAttributeAsync(new AuthPerAttributeRequest(attribute, authType));
                //If response is exist
                if (response != null && response.Status.Code == 200)
                {
                    var responseSignIn = ((GlobalResponse<SignInResponse>)response).Object;
                    //Save user info and set token to the controller
                    _SharedMethodServices.SaveInfo(responseSignIn.User, responseSignIn.AccessToken);
                    return true;
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, "AuthServices", "ConfirmOTPAsync");
            }
            return false;
        }

        /// <summary>
        /// Exchange the token before expired
        /// </summary>
        public static async Task<bool> RenewTokenAsync()
        {
            // Needs both the current user and a cached token: the old token, the user's Id and
            // phone number are sent to obtain a new token. A missing cache entry or user makes the
            // property access throw, which ends in false.
            try
            {
                var user = await UserServices.GetUserAsync(false);
                var tokenCache = await CacheServices<TokenProperties>.GetDataAsync(DataTableName.Token);
                //Send request to get data
                var response = await AuthController.RenewTokenAsync(new RenewUserTokenRequest()
                {
                    OldToken = tokenCache.Token,
                    Id = user.Id,
                    PhoneNumber = user.PhoneNumber
                });
                //If response is exist
                if (response != null && response.Status.Code == 200)
                {
                    //Save the token in the cache again and will use in the future
                    await CacheServices<TokenProperties>.PostDataAsync(((GlobalResponse<TokenProperties>)response).Object, DataTableName.Token);
                    // The new TokenProperties overwrites the Token table entry; on any non-200
                    // reply the old cached token stays in place.
                    return true;
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, "AuthServices", "ConfirmOTPAsync");
            }
            return false;
        }

        /// <summary>
        /// Signs in again from a PreviousUserEntity stored in the userProfile table, sending only
        /// its phone number.
        /// </summary>
        public static async Task<bool> SignInByPreviousModelAsync()
        {
            try
            {
                var model = await CacheServices<PreviousUserEntity>.GetDataAsync(DataTableName.userProfile);

                // With no stored profile no request is sent and the result is false.
                if (model != null)
                {
                    //Send api request
                    var response = await AuthController.SignInByPreviousModelAsync(new SignInByPreviousUserModelRequest(model.PhoneNumber));
                    //If response is exist
                    if (response != null && response.Status.Code == 200)
                    {
                        var responseSignIn = ((GlobalResponse<SignInResponse>)response).Object;
                        //Save user info and set token to the controller
                        _SharedMethodServices.SaveInfo(responseSignIn.User, responseSignIn.AccessToken);
                        //Remove the profile model
                        await CacheServices<dynamic>.RemoveDataAsync(DataTableName.userProfile);
                        // The profile entry is deleted only after a successful sign-in, so a later
                        // call finds no model and returns false, while a failed attempt keeps the
                        // entry for another try.
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, "AuthServices", "ConfirmOTPAsync");
            }
            return false;
        }

        /// <summary>
        /// Tells the server to end the session, then deletes the Token and User cache entries. The
        /// deletions run only after the server call completes; if it throws, the catch skips them
        /// and the local session data stays cached.
        /// </summary>
        public static async Task LogOutAsync(string phoneNumber)
        {
            try
            {
                //Send request
                await AuthController.LogOutAsync(phoneNumber);
                //Remove the user and token to stop the app from using
                await CacheServices<dynamic>.RemoveDataAsync(DataTableName.Token);
                await CacheServices<dynamic>.RemoveDataAsync(DataTableName.User);
            }
            catch (Exception ex)
            {
                AppServices.TrackServices.TrackException(ex, "AuthServices", "LogOutAsync");
            }
        }
    }
}
