/*
 * Wraps an offer response so the offers carousel can mark it as selected. The constructor copies
 * the listed offer fields into the item. IsEnable raises PropertyChanged only when its value
 * actually changes.
 */
using Bridario.MobileApp.Client.Core.DTOs.SubscriptionDTO;
using System.ComponentModel;

namespace Bridario.MobileApp.Client.ClientApp.Models
{
    /// <summary>
    /// A subscription offer as shown in the offers carousel, with its selected state.
    /// </summary>
    public class GetSubscriptionOfferItem : GetSubscriptionOfferResponse, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A null offer throws a NullReferenceException at the first read. Fields not listed here
        /// keep their defaults.
        /// </summary>
        public GetSubscriptionOfferItem(GetSubscriptionOfferResponse offer)
        {
            Id = offer.Id;
            PackName = offer.PackName;
            PackName_AR = offer.PackName_AR;
            PackName_FR = offer.PackName_FR;
            PackPeriodPerMonth = offer.PackPeriodPerMonth;
            PriceDTPerMonth = offer.PriceDTPerMonth;
            TotalPrice = offer.TotalPrice;
            IsVisible = offer.IsVisible;
            CreatedDate = offer.CreatedDate;
            UpdatedDate = offer.UpdatedDate;
        }

        bool isEnable;
        public bool IsEnable
        {
            get => isEnable;
            set
            {
                // Returning on an equal value means setting the same selection again sends no
                // notification and does not refresh bindings.
                if (isEnable == value) return;
                isEnable = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnable)));
            }
        }
    }
}
