/*
 * Fetches banners and collects banner statistics locally before sending them. Home page banners
 * come from the BannersHomePage cache unless forceRefresh is set; otherwise they come from the API
 * and are cached. GetAllBannersAsync always calls the API and never caches.
 * StoreBannerStatisticsAsync merges counters per banner into the BannersStatistics table, and
 * IncrementAsync sends that table and clears it on HTTP 200. BannersViewed holds the ids whose
 * views were already counted, so views are added once per banner while its id stays there.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Infrastructure.API.Controllers.AppControllers;
using Bridario.MobileApp.Client.Core.DTOs.AppDTOs.BannersDTOs;

namespace Bridario.MobileApp.Client.ClientApp.Services.AppServices
{
    public static class BannersServices
    {
        public static async Task<IEnumerable<GetAllBannersResponse>> GetAllHomePageBannersAsync(bool forceRefresh = false)
        {
            try
            {
                if (!forceRefresh)
                {
                    var bannersList = await CacheServices<IEnumerable<GetAllBannersResponse>>.GetDataAsync(DataTableName.BannersHomePage);
                    if (bannersList != null)
                    {
                        return bannersList;
                    }
                }

                var result = await BannersController.GetAllBannersByTypeAsync(BannerType.HomePage, 1, 20);
                if (result != null && result.Object != null)
                {
                    // The list is cached before it is returned, so the next call without
                    // forceRefresh skips the API.
                    await CacheServices<object>.PostDataAsync(result.Object, DataTableName.BannersHomePage);
                    return result.Object;

                }
            }
            catch (Exception ex)
            {
                ex.TrackException(nameof(BannersServices), nameof(GetAllHomePageBannersAsync));
            }
            // Null means neither the cache nor the API gave a list, or an exception was tracked.
            return null;
        }

        public static async Task<IEnumerable<GetAllBannersResponse>> GetAllBannersAsync(int targetTypeId)
        {
            try
            {
                // The banner type is always HomePage; targetTypeId is passed as an extra argument.
                var result = await BannersController
                    .GetAllBannersByTypeAsync(BannerType.HomePage, 1, 20, targetTypeId);
                if (result != null && result.Object != null)
                {
                    return result.Object;

                }
            }
            catch (Exception ex)
            {
                ex.TrackException(nameof(BannersServices), nameof(GetAllHomePageBannersAsync));
            }
            return null;
        }

        public static async Task IncrementAsync()
        {
            try
            {
                // Nothing is sent when no statistics are cached.
                var cachedStats = await CacheServices<List<IncrementBannerStatItem>>.GetDataAsync(DataTableName.BannersStatistics);

                if (cachedStats != null)
                {

                    var request = new IncrementBannerStatRequest
                    {
                        Increments = cachedStats
                    };

                    var result = await BannersController.IncrementAsync(request);
                    // A null result or any other status keeps the cached counters, so they are
                    // sent again on the next call.
                    if (result != null && result.Status.Code == 200)
                    {
                        //Clear Storge
                        await CacheServices<object>.PostDataAsync(null, DataTableName.BannersStatistics);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.TrackException(nameof(BannersServices), nameof(IncrementAsync));
            }
        }

        public static async Task StoreBannerStatisticsAsync(
            GetAllBannersResponse banner,
            int newImprition, int newViews, int newClicks, int newSwipes)
        {
            try
            {
                bool isViewed = false;

                // The viewed list is consulted only when views are reported. A banner's id is
                // added on its first such call, and views reported by later calls are dropped.
                if (newViews > 0)
                {
                    var viewedBanners = await CacheServices<List<BannerCachedStat>>.GetDataAsync(DataTableName.BannersViewed);
                    if (viewedBanners == null)
                    {
                        viewedBanners = new List<BannerCachedStat>();
                    }
                    // Example: a banner already in the list and reported again with newViews 1
                    // gets isViewed true, so its TotalView does not grow.
                    if (viewedBanners.Any(b => b.Id == banner.Id))
                    {
                        isViewed = true;
                    }
                    else
                    {
                        viewedBanners.Add(new BannerCachedStat
                        {
                            Id = banner.Id
                        });
                        await CacheServices<object>.PostDataAsync(viewedBanners, DataTableName.BannersViewed);
                    }
                }

                var stats = await CacheServices<List<IncrementBannerStatItem>>.GetDataAsync(DataTableName.BannersStatistics);
                if (stats == null)
                {
                    stats = new List<IncrementBannerStatItem>();
                }

                // For an existing entry clicks, impressions and swipes are added; views are added
                // only for a banner not counted as viewed before.
                if (stats.Any(b => b.Id == banner.Id))
                {
                    var currentBanner = stats.FirstOrDefault(b => b.Id == banner.Id);
                    currentBanner.TotalView += isViewed ? 0 : newViews;
                    currentBanner.TotalClicked += newClicks;
                    currentBanner.TotalImprition += newImprition;
                    currentBanner.TotalSwiped += newSwipes;
                    // The counters were already updated on the same object, so removing and
                    // re-adding it only moves the entry to the end of the list.
                    stats.RemoveAll(b => b.Id == banner.Id);
                    stats.Add(currentBanner);
                }
                else
                {
                    // isViewed can be true here when the id is in the viewed list but not in the
                    // statistics, for example after IncrementAsync cleared them; views then start
                    // at 0.
                    stats.Add(new IncrementBannerStatItem
                    {
                        Id = banner.Id,
                        TotalView = isViewed ? 0 : newViews,
                        TotalClicked = newClicks,
                        TotalSwiped = newSwipes,
                        TotalImprition = newImprition
                    });
                }

                // The whole list is rewritten on each call, so the counters build up until
                // IncrementAsync sends them.
                await CacheServices<object>
                    .PostDataAsync(stats, DataTableName.BannersStatistics);

            }
            catch (Exception ex)
            {
                ex.TrackException(nameof(BannersServices), nameof(StoreBannerStatisticsAsync));
            }
        }

    }
}
