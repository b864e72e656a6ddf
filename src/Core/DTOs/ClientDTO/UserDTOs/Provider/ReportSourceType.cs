namespace Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Provider
{
    /// <summary>
    /// Where an abuse report comes from; no member is named by the client.
    /// </summary>
    public enum ReportSourceType
    {
    }
}
