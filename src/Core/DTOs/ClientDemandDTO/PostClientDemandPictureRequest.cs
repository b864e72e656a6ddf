/*
 * Holds one picture's raw bytes together with its integer Order position.
 */
namespace Bridario.MobileApp.Client.Core.DTOs.ClientDemandDTO
{
    public class PostClientDemandPictureRequest
    {
        public byte[] Picture { get; set; }
        public int Order { get; set; }
    }
}
