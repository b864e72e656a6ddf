/*
 * Builds a sign-in request that adds only a phone number to the device fields SignInBase fills in.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System;
using Xamarin.Essentials;
using DeviceType = Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate.DeviceType;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Auth.SignIn
{
    /// <summary>
    /// Sign-in from a stored user, keyed by its phone number.
    /// </summary>
    public class SignInByPreviousUserModelRequest : SignInBase
    {
        public SignInByPreviousUserModelRequest(string phoneNumber)
        {
            PhoneNumber = phoneNumber;
            // The base constructor has already run, so this line reassigns DeviceType using the
            // same case-insensitive parse of the idiom name.
            DeviceType = (DeviceType)Enum.Parse(typeof(DeviceType), DeviceInfo.Idiom.ToString(), true);
        }

        public string PhoneNumber { get; set; }
    }
}
