/*
 * Lets the user pick service categories from a two-level tree of father categories and their
 * children, in one of three modes read from static flags on Choose_Service_Categories_Page:
 * visit-only, which opens a provider list for the tapped child; single choice; or multi-choice,
 * capped by RemainingServices. Construction starts InitCategories, which loads categories and the
 * current user, seeds SelectedCategories from the user's ServiceCanDo entries, then draws the
 * first father's children after a short delay. InitChildCategoriesView rebuilds the page's child
 * container as rows of ChildCategoryCheckItem views that all share ChildCategoryTappedCommand. The
 * tap handler keeps SelectedCategories, RemainingServices and the father badge count in step.
 * ValidateCommand then passes the selection to a save command supplied by the page, or stores the
 * ids and moves on to the profile menu.
 */
using Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem.ServiceCategoriesCheckItem;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.CanDo;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProviderPerCategory_Page;
using System;

using System.ComponentModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using ServiceCategory = Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate.ServiceCategory;
using User = Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate.User;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels.SharedViewModels
{
    /// <summary>
    /// View model behind the category chooser; it builds part of the page's view tree itself
    /// through the container the page exposes.
    /// </summary>
    public class Choose_Service_Categories_ViewModels : BaseViewModel
    {
        #region Property
        /// <summary>
        /// Holds the one chosen child in single-choice mode; ValidateCommand only uses it in that
        /// mode.
        /// </summary>
        private ServiceCategory SelectedOneCategory { get; set; }
        /// <summary>
        /// Every category, fathers and children alike, as returned by ServiceCategoryServices; the
        /// father list, each child row and all selection lookups are filtered from it.
        /// </summary>
        private IEnumerable<ServiceCategory> categoriesList = new List<ServiceCategory>();
        public IEnumerable<ServiceCategory> CategoriesList
        {
            get => categoriesList;
            set => SetProperty(ref categoriesList, value);
        }
        /// <summary>
        /// The fathers only, filled by InitFatherCategoriesList; the first entry is the one drawn
        /// on load.
        /// </summary>
        private ObservableCollection<ServiceCategory> fatherCategoriesList = new ObservableCollection<ServiceCategory>();
        public ObservableCollection<ServiceCategory> FatherCategoriesList 
        {
            get => fatherCategoriesList; 
            set => SetProperty(ref fatherCategoriesList, value); 
        }

        /// <summary>
        /// Cap on how many child services a provider may hold; the constructor sets it back to 5 on
        /// every new instance.
        /// </summary>
        public static int TotalProvidingService { get; set; } = 5;
        #endregion

        #region Command
        public Command ValidateCommand
        {
            get => validateCommand;
            set => SetProperty(ref validateCommand, value);
        }
        private Command validateCommand;
        /// <summary>
        /// Number of child services that can still be added. For example, a user who already has 3
        /// ServiceCanDo entries starts at 5 - 3 = 2.
        /// </summary>
        private int remainingServices;
        /// <summary>
        /// Receives the tapped FatherCategoryCheckItem and redraws the child container for that
        /// father.
        /// </summary>
        public Command GetChildrenCategoriesCommand
        {
            get => getChildrenCategoriesCommand;
            set => SetProperty(ref getChildrenCategoriesCommand, value);
        }
        private Command getChildrenCategoriesCommand;
        /// <summary>
        /// Bound to every ChildCategoryCheckItem; it toggles that child according to the current
        /// page mode.
        /// </summary>
        public Command ChildCategoryTappedCommand
        {
            get => childCategoryTappedCommand;
            set => SetProperty(ref childCategoryTappedCommand, value);
        }
        private Command childCategoryTappedCommand;
        #endregion

        #region NotifyPropertyChange
        public int RemainingServices
        {
            get => remainingServices;
            set
            {
                SetProperty(ref remainingServices, value);
            }
        }
        #endregion

        /// <summary>
        /// One entry per father that has at least one chosen child, listing those children. The tap
        /// handler removes an entry as soon as its last child is cleared.
        /// </summary>
        private List<SelectedCategory> SelectedCategories { get; set; } = new List<SelectedCategory>();
        /// <summary>
        /// Child item enabled most recently in single-choice mode, so that it can be turned off
        /// when another child is picked.
        /// </summary>
        private ChildCategoryCheckItem LastChildCat { get; set; }
        /// <summary>
        /// Father item whose CountChildCategory badge is updated after each tap. It is replaced
        /// only after a father's children have finished drawing.
        /// </summary>
        private FatherCategoryCheckItem LastCheckFatherCatCheckItem { get; set; }
        private bool isChildCatRunning;
        /// <summary>
        /// True while the child container is being rebuilt.
        /// </summary>
        public bool IsChildCatRunning
        {
            get => isChildCatRunning;
            set => SetProperty(ref isChildCatRunning, value);
        }
        public Choose_Service_Categories_ViewModels()
        {
            // RemainingServices starts at the full cap and is lowered by InitCategories once the
            // user's existing services are known.
            TotalProvidingService = 5;
            RemainingServices = TotalProvidingService; 
            // Not awaited: the commands below are assigned while loading still runs.
            InitCategories();
            GetChildrenCategoriesCommand = new Command<FatherCategoryCheckItem>(async (FatherCategoryCheckItem fatherCat) => 
            {
                try
                {
                    await InitChildCategoriesView(fatherCat.Category.Id);                    
                    // Assigned after the redraw, so if drawing throws, the previous father keeps
                    // receiving count updates.
                    LastCheckFatherCatCheckItem = fatherCat;
                }
                catch (Exception x)
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    TrackServices.TrackException(x, nameof(Choose_Service_Categories_ViewModels), nameof(GetChildrenCategoriesCommand));
                }
            });
            ChildCategoryTappedCommand = new Command<ChildCategoryCheckItem>(async (ChildCategoryCheckItem childCat) =>
            {
                try
                {
                    // Finds the selection entry for this child's father; it is null when nothing
                    // under that father is chosen yet.
                    var selectedCat = SelectedCategories.FirstOrDefault(sc => sc.FatherCategory.Id.Equals(childCat.Category.ParentId));
                    // In visit-only mode a tap never changes the selection; it only opens the
                    // providers for that category.
                    if (Choose_Service_Categories_Page.IsOnlyVisitRef)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ProviderPerCategoryPage(childCat.Category));
                        return;
                    }
                    // An enabled item means the child is currently selected, so this branch
                    // deselects it and returns one slot.
                    if (childCat.IsEnable)
                    {
                        childCat.Disable();
                        if (Choose_Service_Categories_Page.IsChooseOneCatRef)
                        {
                            SelectedOneCategory = null;
                        }
                        else
                        {
                            // The child's Category object comes from CategoriesList, the same
                            // source SelectedCategories was filled from.
                            selectedCat.ChildCategories.Remove(childCat.Category);
                            var countCat = selectedCat.ChildCategories.Count;
                            // A father with no chosen children left is dropped, so that
                            // SelectedCategories.Count > 0 in ValidateCommand really means at
                            // least one child is selected.
                            if (countCat.Equals(0))
                            {
                                SelectedCategories.Remove(selectedCat);
                                LastCheckFatherCatCheckItem.CountChildCategory = 0;
                            }
                            else LastCheckFatherCatCheckItem.CountChildCategory = selectedCat.ChildCategories.Count;
                        }
                        RemainingServices++;
                    }
                    else
                    {
                        // Single choice ignores RemainingServices: the new child is enabled and
                        // the previously chosen one is disabled, leaving one child enabled at a
                        // time.
                        if (Choose_Service_Categories_Page.IsChooseOneCatRef)
                        {
                            childCat.Enable();
                            SelectedOneCategory = childCat.Category;
                            if (LastChildCat != null && LastChildCat != childCat) LastChildCat.Disable();
                            LastChildCat = childCat;
                        }
                        else
                        {
                            // Multi-choice adds only while slots remain. With RemainingServices at
                            // 0, the tap shows a warning and the child stays disabled.
                            if (RemainingServices > 0)
                            {
                                childCat.Enable();
                                // Appends to the father's existing entry; otherwise a new entry is
                                // created with the father looked up in CategoriesList by ParentId.
                                if (SelectedCategories.Any(sc => sc.FatherCategory.Id.Equals(childCat.Category.ParentId)))
                                {
                                    SelectedCategories.FirstOrDefault(sc => sc.FatherCategory.Id.Equals(childCat.Category.ParentId)).ChildCategories.Add(childCat.Category);
                                }
                                else
                                {
                                    SelectedCategories.Add(new SelectedCategory()
                                    {
                                        FatherCategory = CategoriesList.FirstOrDefault(c => c.Id.Equals(childCat.Category.ParentId)),
                                        ChildCategories = new List<ServiceCategory>() { childCat.Category }
                                    });
                                }
                                // The badge shows how many children are chosen under this father
                                // after the add, e.g. 2 when a second child under it is picked.
                                var count = SelectedCategories.FirstOrDefault(sc => sc.FatherCategory.Id.Equals(childCat.Category.ParentId)).ChildCategories.Count;
                                LastCheckFatherCatCheckItem.CountChildCategory = count;
                                RemainingServices--;
                            }
                            else
                            {
                                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["sorry_you_re_not_able_add_service"], InfoType.Warrning);
                                return;
                            }
                        }
                    }
                }
                catch (Exception x)
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    TrackServices.TrackException(x, nameof(Choose_Service_Categories_ViewModels), nameof(ChildCategoryTappedCommand));
                }
            });
            // Confirms the selection. The single-choice path is checked first; otherwise a
            // non-empty multi selection is required.
            ValidateCommand = new Command(async () =>
            {
                try
                {
                    // Runs only when single-choice mode is on, a child is chosen and the page
                    // supplied SaveOneCatCommandRef; any other case falls through to the
                    // multi-selection check.
                    if (SelectedOneCategory != null && Choose_Service_Categories_Page.IsChooseOneCatRef && Choose_Service_Categories_Page.SaveOneCatCommandRef is not null)
                    {
                        Choose_Service_Categories_Page.SaveOneCatCommandRef.Execute(SelectedOneCategory);
                    }
                    else if(SelectedCategories.Count > 0)
                    {                        
                        IsRunning = true;
                        // When the page supplies a save command, it receives the whole list of
                        // father and children entries; otherwise the flow continues to the profile
                        // menu below.
                        if (Choose_Service_Categories_Page.SaveCatCommandRef is not null)
                        {
                            Choose_Service_Categories_Page.SaveCatCommandRef.Execute(SelectedCategories);
                            TrackServices.TrackEvent("Modifying the provider services", nameof(Choose_Service_Categories_ViewModels), nameof(ValidateCommand), trackByAppCenter: true);
                        }
                        else
                        {
                            // Flattens the selection to child ids only and appends them to
                            // AppConfigAuth.SelectedCategoriesId; father ids are not sent.
                            foreach (var cat in SelectedCategories)
                            {
                                foreach (var childCat in cat.ChildCategories)
                                {
                                    AppConfigAuth.SelectedCategoriesId.Add(childCat.Id);
                                }
                            }
                            // ProfileMenuPage receives a callback rather than the request itself,
                            // so the services are saved only when that page runs the callback.
                            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(
                                 new ProfileMenuPage(true, true, new(async () =>
                                 {
                                     // Sends the current user id, the gathered child ids and the
                                     // user type; a true result means the update succeeded.
                                     var _response = await UserServices.PutCanDoAsync(new PutCanDoRequest
                                     {
                                         UserId = AppConfigCurrentUser.CurrentUser.Id,
                                         NewCanDoCatIds = AppConfigAuth.SelectedCategoriesId,
                                         UserType = AppConfigAuth.User_Type,
                                     });
                                     if (_response)
                                     {
                                         AppConfigCurrentUser.IsTempAccount = false;
                                         await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ProviderHomePage());
                                         IsRunning = false;
                                         // Once ProviderHomePage is pushed, the earlier pages are
                                         // cleared from the navigation stack.
                                         NavigationServices.RemoveAllPreviousNavigationStack(nameof(ProviderHomePage));
                                         
                                         TrackServices.TrackEvent($@"User turned type as a {AppConfigAuth.User_Type}", nameof(AppToolKit.Controls.Views.BecomeProviderView), "new Choose_Service_Categories_Page Action", trackByAppCenter: true);
                                         await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["your_request_provider_successfully"], InfoType.Sucess);
                                     }
                                     else
                                     {
                                         await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_wrong_updating_services"], InfoType.Error);
                                     }
                                 }))).ConfigureAwait(true);
                        }
                        // Runs as soon as the push completes, without waiting for the callback
                        // passed to ProfileMenuPage.
                        IsRunning = false;
                    }
                    else
                    {
                        // Reached when nothing is selected, including single-choice mode with no
                        // child chosen.
                        await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["must_select_least_cat"], InfoType.Warrning);
                    }
                }
                catch (Exception x)
                {
                    await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                    TrackServices.TrackException(x, nameof(Choose_Service_Categories_ViewModels), nameof(ValidateCommand));
                }
            });
        }
        #region Function

        /// <summary>
        /// async void started from the constructor, so callers cannot await it; every failure is
        /// handled by its own catch, which shows a toast and tracks the exception.
        /// </summary>
        public async void InitCategories()
        {
            try
            {
                IsRunning = true;
                // The false argument is handed to the service unchanged; GetUserAsync below
                // receives the same value.
                CategoriesList = await ServiceCategoryServices.GetServiceCategoriesAsync(false);
                if (CategoriesList == null)
                {
                    // Sets the backing field directly, so no change notification is raised for the
                    // empty list.
                    categoriesList = new ObservableCollection<ServiceCategory>();
                }
                var user = await UserServices.GetUserAsync(false);
                // Single-choice mode allows exactly one pick and does not count the user's
                // existing services.
                if (Choose_Service_Categories_Page.IsChooseOneCatRef)
                {
                    RemainingServices = 1;
                }
                else if (user != null)
                {
                    if (user.ServiceCanDo != null)
                    {
                        // Existing services use up part of the cap; for example 5 - 3 = 2 slots
                        // left.
                        RemainingServices = TotalProvidingService - user.ServiceCanDo.Count;
                        // Rebuilds the user's saved selection grouped by father, so checkboxes and
                        // badges reflect it before any tap. A ServiceCanDo id that is missing from
                        // CategoriesList leaves category null, and the ParentId lookup then throws
                        // into the catch.
                        foreach (var item in user.ServiceCanDo)
                        {
                            var category = CategoriesList.FirstOrDefault(c => c.Id.Equals(item.ServiceCategoryId));
                            if (SelectedCategories.Any(sc => sc.FatherCategory.Id.Equals(category.ParentId)))
                            {
                                SelectedCategories.FirstOrDefault(sc => sc.FatherCategory.Id.Equals(category.ParentId)).ChildCategories.Add(category);
                            }
                            else
                            {
                                SelectedCategories.Add(new SelectedCategory()
                                {
                                    FatherCategory = CategoriesList.FirstOrDefault(c => c.Id.Equals(category.ParentId)),
                                    ChildCategories = new List<ServiceCategory>() { category }
                                });
                            }
                        }
                    }
                }
                // Must run after CategoriesList is set, because it filters that list.
                InitFatherCategoriesList();
                // The first father's children are drawn after a 500 ms delay on the main thread,
                // while IsRunning has already been set back to false below.
                Task.Delay(500).ContinueWith(async x =>
                {
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        var serviceCat = FatherCategoriesList.FirstOrDefault();
                        await InitChildCategoriesView(serviceCat.Id);
                        var selectedCat = SelectedCategories.FirstOrDefault(sc => sc.FatherCategory.Id.Equals(serviceCat.Id));
                        // A new check item wrapping the first father, so badge updates have a
                        // target before any father is tapped.
                        LastCheckFatherCatCheckItem = new FatherCategoryCheckItem() { Category = serviceCat  };
                    });
                });
                IsRunning = false;
            }
            catch (Exception x)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                IsRunning = false;
                TrackServices.TrackException(x, nameof(Choose_Service_Categories_ViewModels), nameof(InitCategories));
            }
        }
        /// <summary>
        /// Keeps only categories of type Father, in the order CategoriesList returned them.
        /// </summary>
        public void InitFatherCategoriesList()
        {
            FatherCategoriesList = new ObservableCollection<ServiceCategory>(CategoriesList.Where(c => c.Type == CategoryType.Father));
        }
        /// <summary>
        /// Children of one father: type Children with a ParentId equal to fatherId.
        /// </summary>
        private ObservableCollection<ServiceCategory> GetChildCategoriesList(int fatherId)
        {
            return new ObservableCollection<ServiceCategory> (CategoriesList.Where(c => c.Type.Equals(CategoryType.Children) && c.ParentId.Equals(fatherId)));  
        }
        
        /// <summary>
        /// One horizontal row of child items; InitChildCategoriesView starts a new row when the
        /// previous one is full.
        /// </summary>
        private StackLayout GetNewChildContainer()
        {
            return new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand};
        }
        /// <summary>
        /// Redraws the page's child container for one father. Items are laid out in rows of roughly
        /// container width divided by 100, and each item is checked when it appears in that
        /// father's selection entry.
        /// </summary>
        private async Task InitChildCategoriesView(int fatherId)
        {
            try
            {
                // Old rows are removed first, so switching fathers never stacks two fathers'
                // children.
                Choose_Service_Categories_Page.ChildCatContainerRef?.Children.Clear();
                IsChildCatRunning = true;
                // The short pause gives the container time to report a width before it is read.
                await Task.Delay(50);
                int containerWidth = (int)Choose_Service_Categories_Page.ChildCatContainerRef.Width;
                int numberOfChildCategoryPerRow = 2;
                if(containerWidth > 0)
                {
                    // One item per 100 units of width, e.g. a width of 350 gives 3 per row. A
                    // width of 0 or less keeps the default of 2, and a quotient of 1 is raised to
                    // 2. A width under 100 gives 0, which count never matches after its first
                    // increment, so all items land in one row added after the loop.
                    numberOfChildCategoryPerRow = containerWidth / 100;
                    if(numberOfChildCategoryPerRow == 1)
                    {
                        numberOfChildCategoryPerRow = 2;
                    }
                }
                int count = 0;
                StackLayout childCatContainer = null;
                // Reset for each item and set only when that item closes a full row. After the
                // loop it tells whether the final row is already in the container.
                bool IsAlreadyAdded = false;
                // The father's selection entry, if any, decides which children are drawn as
                // checked.
                var selectedCategory = SelectedCategories.FirstOrDefault(sf => sf.FatherCategory.Id.Equals(fatherId));
                foreach (var category in GetChildCategoriesList(fatherId))
                {
                    IsAlreadyAdded = false;
                    // count is the position within the current row; 0 means a fresh row is needed.
                    if (count.Equals(0))
                    {
                        childCatContainer = GetNewChildContainer();
                    }
                    if (selectedCategory != null)
                    {
                        childCatContainer.Children.Add(new ChildCategoryCheckItem(category, selectedCategory.ChildCategories.Any(c => c.Id.Equals(category.Id)), ChildCategoryTappedCommand, Choose_Service_Categories_Page.IsOnlyVisitRef));
                    }
                    else
                    {
                        childCatContainer.Children.Add(new ChildCategoryCheckItem(category, false, ChildCategoryTappedCommand, Choose_Service_Categories_Page.IsOnlyVisitRef));
                    }
                    count++;
                    // A full row goes into the container and counting restarts. With 7 children at
                    // 3 per row, two rows are added here.
                    if (count.Equals(numberOfChildCategoryPerRow))
                    {
                        Choose_Service_Categories_Page.ChildCatContainerRef.Children.Add(childCatContainer);
                        count = 0;
                        IsAlreadyAdded = true;
                    }
                }
                // Adds the last partial row, e.g. the single seventh item. No row is added when
                // the father has no children, because childCatContainer stays null.
                if (!IsAlreadyAdded && childCatContainer != null)
                {
                    Choose_Service_Categories_Page.ChildCatContainerRef.Children.Add(childCatContainer);
                }
                // A 60-unit spacer is always appended after the rows, even when the father has no
                // children.
                Choose_Service_Categories_Page.ChildCatContainerRef.Children.Add(new BoxView { HeightRequest = 60 });
                IsChildCatRunning = false;
            }
            catch (Exception x)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(x, nameof(Choose_Service_Categories_ViewModels), nameof(InitChildCategoriesView));
            }
        }
        #endregion   
    }
}
