/*
 * Sets the MatchingStatus of the call identified by the given integer id.
 */
namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    public class PutCallMatchingStatusRequest
    {
        public int Id { get; set; }
        public MatchingStatus MatchingStatus { get; set; }
    }
}
