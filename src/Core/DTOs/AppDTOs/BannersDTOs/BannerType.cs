namespace Bridario.MobileApp.Client.Core.DTOs.AppDTOs.BannersDTOs
{
    /// <summary>
    /// Where a banner shows. Goes into the query by name.
    /// </summary>
    public enum BannerType
    {
        HomePage
    }
}
