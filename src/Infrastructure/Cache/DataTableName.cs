/*
 * Each member names one cache file, because CacheStore.PathOf turns the member into "<name>.json"
 * under the cache folder. Renaming a member therefore loses its stored entry, which then reads as
 * default.
 */
namespace Bridario.MobileApp.Client.Infrastructure.Cache
{
    /// <summary>
    /// Keys of the local cache, one entry each.
    /// </summary>
    public enum DataTableName
    {
        AppDocList,
        AppLaunches,
        AppUpdate,
        BannerState,
        BannersHomePage,
        BannersStatistics,
        BannersViewed,
        CalledRecently,
        Categories,
        ChatRoomMessages,
        ChatRooms,
        CurrentThreadLanguage,
        FavouriteProviders,
        Governorates,
        LastAppReviewPrompt,
        LastCalledProviders,
        Notification,
        PromoTrend,
        ServiceCategoryDailyClicks,
        Token,
        UnlockClientDemandTransactionType,
        User,
        userProfile
    }
}
