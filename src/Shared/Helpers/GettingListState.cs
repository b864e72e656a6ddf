namespace Bridario.MobileApp.Client.Shared.Helpers
{
    /// <summary>
    /// Which promo list is asked for.
    /// </summary>
    public enum GettingListState
    {
        Regular,
        News
    }
}
