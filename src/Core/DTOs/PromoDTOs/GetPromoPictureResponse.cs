/*
 * Describes one stored promo picture: its id, URI string, Order position and creation time.
 */
using System;

namespace Bridario.MobileApp.Client.Core.DTOs.PromoDTOs
{
    public class GetPromoPictureResponse
    {
        public int Id { get; set; }
        public string URI { get; set; }
        public int Order { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
