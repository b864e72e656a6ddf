/*
 * Describes one demand picture: an integer id, a URI, an Order position and a creation date.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO
{
    public class GetClientDemandPictureResponse
    {
        public int Id { get; set; }
        public string URI { get; set; }
        public int Order { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
