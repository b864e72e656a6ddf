/*
 * Keeps a signed-in user and their token, first in the shared in-memory config and then in the
 * local cache under separate tables. The method is async void, so callers cannot await it and the
 * cache writes may finish after it returns. Any exception is tracked inside the method and does
 * not reach the caller.
 */
using Bridario.MobileApp.Client.AppToolKit.Extensions;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.Models;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using System;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;

namespace Bridario.MobileApp.Client.ClientApp.Services
{
    /// <summary>
    /// _SharedMethodServices
    /// </summary>
    #region _SharedMethodServices
    public static class _SharedMethodServices
    {
        public static async void SaveInfo(User user, TokenProperties accessToken)
        {
            try
            {
                // update
                AppConfigCurrentUser.CurrentUser = user;
                // The in-memory values are set before the cache writes, so they are already
                // updated if either write throws.
                AppConfigCurrentUser.AccessToken = accessToken;

                // save data in local storage
                await CacheServices<object>.PostDataAsync(user, DataTableName.User);
                // The token is written only after the user write completes, because the two writes
                // are awaited in turn.
                await CacheServices<object>.PostDataAsync(accessToken, DataTableName.Token);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(_SharedMethodServices), nameof(SaveInfo));
            }
        }
    }
    #endregion
}
