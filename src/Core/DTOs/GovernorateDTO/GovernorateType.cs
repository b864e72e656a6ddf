namespace Bridario.MobileApp.Client.Core.DTOs.GovernorateDTO
{
    /// <summary>
    /// Level of a place in the governorate list.
    /// </summary>
    public enum GovernorateType
    {
        Governorate
    }
}
