/*
 * Describes one client demand: its id, the creator's id, name, phone and picture, a Demandtatus
 * status, a description, address text and coordinates, pictures, a view count, a visibility flag
 * and a creation date.
 */
using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO
{
    public class GetClientDemandByCreatorIdResponse
    {
        public int Id { get; set; }
        public Guid UserId { get; set; }
        public Demandtatus Status { get; set; }
        public string UserName { get; set; }
        public string PhoneNumber { get; set; }
        public string UserPicture { get; set; }
        public string Description { get; set; }
        public string FullAddress { get; set; }
        /// <summary>
        /// Pictures come as GetClientDemandPictureResponse entries that carry a URI and an Order,
        /// not raw bytes.
        /// </summary>
        public IEnumerable<GetClientDemandPictureResponse> Pictures { get; set; }
        public double AddressLatitude { get; set; }
        public double AddressLongitude { get; set; }
        public int TotalView { get; set; }
        public bool IsVisible { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
