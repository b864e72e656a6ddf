namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    /// <summary>
    /// Whether a call to a provider led to a match.
    /// </summary>
    public enum MatchingStatus
    {
        NotMatchedYet,
        Matched
    }
}
