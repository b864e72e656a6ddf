/*
 * Holds one shared object that tracks the app's current UI culture, plus the localized resources
 * and layout direction that depend on it, and raises property-change notifications so bound views
 * update. At startup InitCurrentThreadLanguageAsync reads a culture saved in the cache, falls back
 * to the device's installed UI culture, and applies it. Either SetCurrentThreadLanguage overload
 * sets the resource culture, rebuilds the resources and saves the culture to the cache. It then
 * runs refresh commands held by several view models and pages after a short delay. Each read of
 * Resources recomputes FlowDirection and ImageRotation from the resource culture name.
 */
using Bridario.MobileApp.Client.AppToolKit.Assets.Languages;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.FavoritePage_ViewModel;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages;
using Bridario.MobileApp.Client.Infrastructure.Cache;
using Bridario.MobileApp.Client.Infrastructure.Cache.Services;
using Bridario.MobileApp.Client.Infrastructure.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Services.AppServices
{
    public class LanguageServices : INotifyPropertyChanged
    {
        /// <summary>
        /// Created eagerly with the type, and the private constructor below keeps it the only
        /// instance that callers reach through Instance.
        /// </summary>
        private static readonly LanguageServices instance = new LanguageServices();
        CultureInfo currentThreadLangage;
        LocalizedResources resources;
        int imageRotation;
        FlowDirection flowDirection;

        private LanguageServices() { }

        public static LanguageServices Instance => instance;

        public CultureInfo CurrentThreadLangage
        {
            get { return currentThreadLangage; }
            set { SetProperty(ref currentThreadLangage, value); }
        }

        public LocalizedResources Resources
        {
            get
            {
                // Reading this property changes state: a culture name containing "tn" gives
                // RightToLeft and 180, and any other name gives MatchParent and 0. SetProperty
                // only notifies when a value actually differs, so repeated reads under the same
                // culture raise no extra events.
                if (resources.CurrentCultureInfo.Name.Contains("tn"))
                {
                    FlowDirection = FlowDirection.RightToLeft;
                    ImageRotation = 180;
                }
                else
                {
                    FlowDirection = FlowDirection.MatchParent;
                    ImageRotation = 0;
                }

                return resources;
            }
            set { SetProperty(ref resources, value); }
        }

        public int ImageRotation
        {
            get { return imageRotation; }
            set { SetProperty(ref imageRotation, value); }
        }
        public FlowDirection FlowDirection
        {
            get { return flowDirection; }
            set { SetProperty(ref flowDirection, value); }
        }

        #region Methods
        public async Task<CultureInfo> InitCurrentThreadLanguageAsync()
        {
            try
            {
                // Get Last user culture info
                var lastCultureInfo = await CacheServices<CultureInfo>.GetDataAsync(DataTableName.CurrentThreadLanguage);

                // Resources are built before the null check, so they are replaced even when
                // nothing was cached and lastCultureInfo is null.
                Resources = new LocalizedResources(typeof(Lang), lastCultureInfo);

                if (lastCultureInfo != null)
                {
                    CurrentThreadLangage = lastCultureInfo;
                    // Applying the cached culture also writes it back to the cache and triggers
                    // the refresh commands, just as a user's choice would.
                    SetCurrentThreadLanguage(lastCultureInfo);
                    
                    return lastCultureInfo;
                }

                // get phone warked language
                var lang = GetCurrentPhoneLanguage();

                CurrentThreadLangage = lang;

                SetCurrentThreadLanguage(lang);

                return lang;
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "LanguageServices", "InitCurrentThreadLanguageAsync");
            }

            return null;
        }
        public async Task<CultureInfo> GetCurrentThreadLanguageAsync()
        {
            try
            {
                // Returns the in-memory culture without touching the cache. Initialization runs
                // only while the field is still null.
                if (CurrentThreadLangage != null)
                    return CurrentThreadLangage;

                return await InitCurrentThreadLanguageAsync();
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "LanguageServices", "GetCurrentThreadLanguageAsync");
            }

            // Null is returned here only after an exception has been tracked. The call above can
            // also yield null for the same reason.
            return null;
        }
        /// <summary>
        /// InstalledUICulture is the culture installed with the operating system, which need not
        /// match the current user's UI culture.
        /// </summary>
        public CultureInfo GetCurrentPhoneLanguage() => CultureInfo.InstalledUICulture;
        /// <summary>
        /// Because this is async void, callers cannot await it. The cache save and the refresh
        /// finish after the call has returned.
        /// </summary>
        public async void SetCurrentThreadLanguage(CultureInfo language)
        {
            // Set Changing Language
            Lang.Culture = language;
            // The field must be set before the resources are rebuilt, because they are built from
            // CurrentThreadLangage.
            CurrentThreadLangage = language;

            // Set New Resources
            Resources = new LocalizedResources(typeof(Lang), CurrentThreadLangage);

            // Save the chosen language to Cache for loading it in next session
            await CacheServices<CultureInfo>.PostDataAsync(language, DataTableName.CurrentThreadLanguage);

            // Refresh La view the text lang
            RefreshTextLangs();
        }
        public async void SetCurrentThreadLanguage(string langName)
        {
            // GetCultureInfo throws CultureNotFoundException for an unknown name before any state
            // changes, and nothing in this method catches it.
            var language = CultureInfo.GetCultureInfo(langName);

            // Set Changing Language
            Lang.Culture = language;
            CurrentThreadLangage = language;

            // Set New Resources
            Resources = new LocalizedResources(typeof(Lang), CurrentThreadLangage);

            // Save the chosen language to Cache for loading it in next session
            await CacheServices<CultureInfo>.PostDataAsync(language, DataTableName.CurrentThreadLanguage);

            // Refresh La view the text lang
            RefreshTextLangs();
        }
        private async void RefreshTextLangs()
        {
            // Delay
            await Task.Delay(100);
            // After a 100 ms wait, the four static commands run in this order, and ExecuteCommand
            // skips any that are null. The favorite page command receives false as its parameter,
            // and the others receive null.
            ExecuteCommand(ProfilePage_ViewModel.InitChangeUserTypeCommand);
            ExecuteCommand(DefaultPage_ViewModel.RefreshCommandRef);
            ExecuteCommand(FavoritePage_ViewModel.RefreshCommandRef, false);
            ExecuteCommand(ChatRoomsPage.RefreshNoResultViewCommand);
        }
        private void ExecuteCommand(Command command, object paramater = null)
        {
            if (command != null)
                command.Execute(paramater);
        }
        /// <summary>
        /// Returns false and raises nothing when the value equals the stored one under the default
        /// equality comparer. Otherwise it stores the value, runs onChanged, then raises
        /// PropertyChanged with the caller's property name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,[CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;
            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
        #endregion

        #region NotifyPropertyChange  
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #endregion
    }
}
