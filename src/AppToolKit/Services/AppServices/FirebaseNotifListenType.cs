namespace Bridario.MobileApp.Client.AppToolKit.Services.AppServices
{
    /// <summary>
    /// Push topics. The topic is the member name (followed by the user id for userId_).
    /// </summary>
    public enum FirebaseNotifListenType
    {
        AllInstalled,
        AllUsers,
        userId_
    }
}
