/*
 * Holds one picture as raw image bytes, tagged with a PictureType and an integer Order position.
 */
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;

namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Picture
{
    public class PutPicturesItemRequest
    {
        public PictureType Type { get; set; }
        public int Order { get; set; }
        public byte[] Image { get; set; }
    }
}
