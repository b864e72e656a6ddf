/*
 * Acts as the base for sign-in requests: its parameterless constructor copies the current device
 * details and app version from Xamarin.Essentials into settable properties, so each derived
 * request carries them without extra calls.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using System;
using Xamarin.Essentials;
using DeviceType = Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate.DeviceType;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Auth.SignIn
{
    public class SignInBase
    {
        public SignInBase()
        {
            DeviceModel = DeviceInfo.Model;
            Manufacturer = DeviceInfo.Manufacturer;
            DeviceName = DeviceInfo.Name;
            OS = DeviceInfo.Platform.ToString();
            OSVersion = DeviceInfo.VersionString;
            // This is a case-insensitive Enum.Parse on the idiom name, such as "Phone"; if the
            // aggregate enum has no member with that name, Parse throws and construction fails.
            DeviceType = (DeviceType)Enum.Parse(typeof(DeviceType), DeviceInfo.Idiom.ToString(), true);
            VersionTracking.Track();
            SDKVersion = VersionTracking.CurrentVersion;
        }

        public string DeviceModel { get; set; }
        public string Manufacturer { get; set; }
        public string DeviceName { get; set; }
        public string OS { get; set; }
        public string OSVersion { get; set; }
        public DeviceType DeviceType { get; set; }
        public string SDKVersion { get; set; }
    }
}
