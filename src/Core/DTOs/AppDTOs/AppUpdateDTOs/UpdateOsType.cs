namespace Bridario.MobileApp.Client.Core.DTOs.AppDTOs.AppUpdateDTOs
{
    /// <summary>
    /// Platform an update is asked for. Goes into the query by name.
    /// </summary>
    public enum UpdateOsType
    {
        Android,
        IOS
    }
}
