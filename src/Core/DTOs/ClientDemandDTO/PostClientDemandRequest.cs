/*
 * Describes a demand: a description, address text and coordinates, the creator's id, a category
 * id, and a list of pictures sent as bytes with Order values.
 */
using System;
using System.Collections.Generic;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO
{
    public class PostClientDemandRequest
    {
        public string Description { get; set; }
        public string FullAddress { get; set; }
        public double AddressLatitude { get; set; }
        public double AddressLongitude { get; set; }
        public Guid UserCreatorId { get; set; }
        public int DemandServiceCategoryId { get; set; }
        public List<PostClientDemandPictureRequest> Pictures { get; set; }
    }
}
