namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    /// <summary>
    /// What a NoResultView has found nothing of; it picks its picture and texts by it.
    /// </summary>
    public enum NoResultType
    {
        Notif,
        Favourite,
        Msgs,
        Internet,
        Providers,
        Search,
        Promo,
        Announce,
        Transactions
    }
}
