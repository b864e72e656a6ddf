/*
 * Shows a toast on the current main page, colored by InfoType, with fixed corner radius, padding
 * and a duration of 2.5 seconds. Any failure, such as a missing MainPage, is tracked instead of
 * thrown.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Services.AppServices
{
    public static class ToastServices
    {
        public static async Task DisplayToastAsync(string message, InfoType infoType)
        {
            try
            {
                // White stays as the color for any InfoType value that has no case below.
                var color = Color.White;

                switch (infoType)
                {
                    case InfoType.Error:
                        color = Colors.Error;
                        break;
                    case InfoType.Warrning:
                        color = Colors.Warrning;
                        break;
                    case InfoType.Information:
                        color = Colors.Information;
                        break;
                    case InfoType.Sucess:
                        color = Colors.Sucess;
                        break;
                    default:
                        break;
                }

                // Corner radius and padding come from shared Dimensions constants, so every toast
                // shares the same shape.
                var toastOptions = new ToastOptions
                {
                    BackgroundColor = color,
                    CornerRadius = Dimensions.RADIUS_SMALL,
                    Duration = TimeSpan.FromMilliseconds(2500),
                    MessageOptions = new MessageOptions
                    {
                        Message = message,
                        Padding = Dimensions.PADDING_SIZE_DEFAULT
                    }
                };

                // Needs Application.Current.MainPage to be set; if it is null, the resulting
                // exception is caught and tracked below.
                await Application.Current.MainPage.DisplayToastAsync(toastOptions);
            }
            catch (Exception ex)
            {
                // TrackException shows its own toast only for HttpRequestException, so a failing
                // toast cannot loop back into this method through that path.
                TrackServices.TrackException(ex, "ToastServices", "DisplayToastAsync");
            }
        }
    }
}
