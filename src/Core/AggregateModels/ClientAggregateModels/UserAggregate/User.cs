/*
 * Gathers a user's identity fields, status enums and nested data into one settable model with no
 * behavior. The nested data covers addresses, statistics, pictures, categories, activities,
 * keywords, wallet and subscription. None of the collection or object properties has an
 * initializer, so each is null until a caller assigns it.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ActivityAggregateModels;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.SubsDTO;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate
{
    public class User
    {
        /// <summary>
        /// A Guid, so an unset id reads Guid.Empty.
        /// </summary>
        public Guid Id { get; set; }
        public string PhoneNumber { get; set; }
        public string AppelId { get; set; }
        public string FingerPrintId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Both dates are nullable, so a missing date stays null rather than becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? Birthday { get; set; }
        public DateTime? JoinedV2Date { get; set; }
        public string SkillsDescription { get; set; }
        public string Certafication { get; set; }

        public UserYearExperience YearExperience { get; set; }
        public Gender Gender { get; set; }
        public UserType Type { get; set; }
        public IdentityStatus IdentityStatus { get; set; }
        public CertifiedStatus CertifiedStatus { get; set; }
        public ProfileConfStatus ProfileConfStatus { get; set; }

        #region Addresses
        /// <summary>
        /// Null until assigned, so check it before iterating or a NullReferenceException follows.
        /// </summary>
        public List<Address> Addresses { get; set; }
        #endregion
        #region Stat 
        public ProviderStat Statistics { get; set; }
        #endregion
        #region Orange 
        public bool IsOrangeUser { get; set; }
        #endregion
        #region Pictures 
        public ICollection<Picture> Pictures { get; set; }
        #endregion
        #region ServicesCanDoAndFavCategories
        /// <summary>
        /// These hold category ids only, through CanDoService and FavouriteCategory, not
        /// ServiceCategory objects.
        /// </summary>
        public ICollection<CanDoService> ServiceCanDo { get; set; }
        public ICollection<FavouriteCategory> FavouriteCategories { get; set; }
        #endregion

        public ICollection<Activity> Activities { get; set; }

        #region SkillskeyWord
        public ICollection<SkillsKeyWord> SkillsKeyWords { get; set; }
        #endregion

        #region Wallet
        /// <summary>
        /// The wallet and subscription status reuse response DTO types inside the model.
        /// </summary>
        public GetWalletByUserResponse Wallet { get; set; }
        #endregion
        #region SubscriptionStatus
        public GetUserSubscriptionStatus SubscriptionStatus { get; set; }
        #endregion
    }
}
