/*
 * Builds the category button grid and handles a category tap. VerticalBuildAsync clears a
 * container and fills it with horizontal rows of CategoryButton, with a row length that depends on
 * device idiom and container width. NavigateByCategoryAsync looks a category up by id, picks a
 * page from how many child categories it has, and then counts the tap in a cached per-day click
 * list through StoreCacheClicksCategories.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.Buttons;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ChildCategories_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderPerCategory_Page;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.ServiceCategoryDTOs;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Services.DataServices
{
    public static class ServiceCategoryServices
    {
        #region METHODS

        public async static Task VerticalBuildAsync(StackLayout catContainer,
                                                    IEnumerable<ServiceCategory> categoriesList)
        {
            bool isAdded = false;
            int count = 0;
            StackLayout stack = null;

            // Buttons are square: 100 units on phones and 150 on other idioms.
            var widgetHigh = 100d;
            var tabWidgetHigh = 150;
            var isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;

            var itemHigh = isPhone ? widgetHigh : tabWidgetHigh;

            // Phones get 3 buttons per row. Other idioms fit as many as the container width
            // allows: a width of 800 divided by 150 is 5.33, which truncates to 5.
            int itemPerStack = 3;

            if (!isPhone)
            {
                var itemPerStk = (int)(catContainer.Width / itemHigh);

                // A width below 150 gives fewer than 1, and so does the -1 that Xamarin.Forms
                // reports before layout. In that case 5 per row is used.
                if (itemPerStk < 1)
                {
                    itemPerStack = 5;
                }
                else
                {
                    itemPerStack = itemPerStk;
                }
            }

            // Existing children are removed, so each call replaces the grid rather than adding to
            // it.
            catContainer?.Children.Clear();

            foreach (var item in categoriesList)
            {
                isAdded = false;

                if (count == 0)
                {
                    stack = new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                    };
                }

                stack.Children.Add(new CategoryButton(item)
                {
                    HeightRequest = itemHigh,
                    WidthRequest = itemHigh,
                    Margin = 2.5
                });


                count++;

                // For example, 7 categories at 3 per row give rows of 3, 3 and 1. The last row is
                // added after the loop.
                if (count.Equals(itemPerStack))
                {
                    catContainer.Children.Add(stack);
                    count = 0;
                    isAdded = true;
                }
            }

            // An empty list leaves stack null and the container empty.
            if (!isAdded && stack != null)
            {
                catContainer.Children.Add(stack);
            }

            await Task.Delay(50);
        }

        #endregion

        #region COMMANDS

        /// <summary>
        /// Private flag. A tap that arrives while another is being handled returns without doing
        /// anything.
        /// </summary>
        static bool IsBusy { get; set; }

        /// <summary>
        /// With more than one child category, the child list page opens. With exactly one, that
        /// child's provider page opens directly, and with none, the category's own provider page
        /// opens. Pages are pushed without animation.
        /// </summary>
        public async static Task NavigateByCategoryAsync(int categoryID)
        {
            try
            {
                if (!IsBusy)
                {
                    IsBusy = true;

                    var categories = await Client.ClientApp.Services.ClientServices.ServiceCategoryServices.GetServiceCategoriesAsync(false).ConfigureAwait(true);

                    var category = categories.FirstOrDefault(c => c.Id == categoryID);

                    if(category != null)
                    {
                        // Children are categories of type Children whose ParentId matches the
                        // found category's id.
                        var children = (await Client.ClientApp.Services.ClientServices.ServiceCategoryServices.GetServiceCategoriesAsync(false).ConfigureAwait(true))
                                                                    .Where(c => c.Type.Equals(CategoryType.Children)
                                                                       && c.ParentId.Equals(category.Id)).ToList();

                        var countChildren = children.Count();

                        if (countChildren > 1)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ChildCategoriesPage(category, children), false).ConfigureAwait(true);
                        }
                        else if (countChildren == 1)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ProviderPerCategoryPage(children.FirstOrDefault()), false).ConfigureAwait(true);

                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ProviderPerCategoryPage(category), false).ConfigureAwait(true);
                        }
                    }
                    else
                    {
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"],
                                                              infoType: Enums.InfoType.Error).ConfigureAwait(true);
                    }

                    // Reset here on the normal path; the catch block resets it after an
                    // exception.
                    IsBusy = false;

                    // The click is recorded only for a category that was found, and only after
                    // IsBusy is cleared. StoreCacheClicksCategories is async void, so it is not
                    // awaited and tracks its own errors.
                    if (category != null)
                    {
                        StoreCacheClicksCategories(category.Id);
                    }
                } 


            }
            catch (Exception ex)
            {
                IsBusy = false;
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"],
                                                      infoType: Enums.InfoType.Error).ConfigureAwait(true);
                // The exception is tracked under the CategoryButton and Category_Tapped labels.
                TrackServices.TrackException(ex, nameof(CategoryButton), "Category_Tapped");
            }
        }

        /// <summary>
        /// Keeps one entry per category per UTC day. A click increments today's entry, or adds a
        /// new one with a count of 1, and then the whole list is written back to the cache. Entries
        /// from earlier days stay in the list.
        /// </summary>
        public async static void StoreCacheClicksCategories(int categoryId)
        {
            try
            {
                List<PostCategoryDailyClicksItemResponse> Clicks = await CacheServices<List<PostCategoryDailyClicksItemResponse>>
                    .GetDataAsync(DataTableName.ServiceCategoryDailyClicks).ConfigureAwait(true);

                // A missing cache entry starts an empty list, so the first click of all creates an
                // entry.
                if (Clicks == null)
                {
                    Clicks = new List<PostCategoryDailyClicksItemResponse>();
                }

                // Matches on the date part of UTC time. A click at 23:59 UTC and another at 00:01
                // UTC therefore land in two separate entries.
                var category = Clicks.FirstOrDefault(c => c.CategoryId == categoryId && c.Date.Date == DateTime.UtcNow.Date);

                if (category != null)
                {
                    category.TotalClicksPerDay += 1;
                }
                else
                {
                    Clicks.Add(new PostCategoryDailyClicksItemResponse()
                    {
                        Date = DateTime.UtcNow,
                        TotalClicksPerDay = 1,
                        CategoryId = categoryId
                    });
                }
                // The whole list, earlier days included, is written back under the same table name
                // it was read from.
                await CacheServices<object>.PostDataAsync(Clicks, DataTableName.ServiceCategoryDailyClicks).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                // Failures are only tracked. The caller does not await this method, so it never
                // sees them.
                TrackServices.TrackException(ex, nameof(ServiceCategoryServices), nameof(StoreCacheClicksCategories));
            }
        }
        #endregion
    }
}
