namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    /// <summary>
    /// Channel a profile was shared through; no member is named by the client.
    /// </summary>
    public enum ShareProfilVia
    {
    }
}
