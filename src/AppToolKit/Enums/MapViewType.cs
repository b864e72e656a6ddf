namespace Bridario.MobileApp.Client.AppToolKit.Enums
{
    /// <summary>
    /// Purpose the map view is opened for.
    /// </summary>
    public enum MapViewType
    {
        SignUp,
        EditeAddress
    }
}
