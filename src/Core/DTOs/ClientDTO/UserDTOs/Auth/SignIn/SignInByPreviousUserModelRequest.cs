using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System;
using Xamarin.Essentials;
using DeviceType = Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate.DeviceType;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Auth.SignIn
{
    /// <summary>
    /// Sign-in from a stored user, keyed here by a phone number typed as int.
    /// </summary>
    public class SignInByPreviousUserModelRequest : SignInBase
    {
        /// <summary>
        /// SignInBase has already set DeviceType by this point; it is parsed again the same way,
        /// with the same ArgumentException risk.
        /// </summary>
        public SignInByPreviousUserModelRequest(int phoneNumber)
        {
            PhoneNumber = phoneNumber;
            DeviceType = (DeviceType)Enum.Parse(typeof(DeviceType), DeviceInfo.Idiom.ToString(), true);
        }

        /// <summary>
        /// Being an int, this cannot hold a leading zero or a "+" prefix.
        /// </summary>
        public int PhoneNumber { get; set; }
    }
}
