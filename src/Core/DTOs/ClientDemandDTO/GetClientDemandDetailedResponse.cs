/*
 * Holds the same fields as GetClientDemandByCreatorIdResponse, in a different order, plus an
 * IsNeedToPay flag; the two types share no base class, so a change to one is not reflected in the
 * other.
 */
using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO
{
    public class GetClientDemandDetailedResponse
    {
        public int Id { get; set; }
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public string PhoneNumber { get; set; }
        public string UserPicture { get; set; }
        public string Description { get; set; }
        public string FullAddress { get; set; }
        /// <summary>
        /// Uses the same picture item type as the by-creator shape, with a URI and an Order per
        /// entry.
        /// </summary>
        public IEnumerable<GetClientDemandPictureResponse> Pictures { get; set; }
        public double AddressLatitude { get; set; }
        public double AddressLongitude { get; set; }
        public int TotalView { get; set; }
        public bool IsVisible { get; set; }
        public Demandtatus Status { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// This is the only field that GetClientDemandByCreatorIdResponse lacks.
        /// </summary>
        public bool IsNeedToPay { get; set; }
    }
}
