/*
 * Base view model that raises PropertyChanged through one SetProperty helper and exposes busy,
 * refresh and title state for binding. The constructor builds localized resources for the current
 * thread language and also stores them in a static reference. Reading Resources sets FlowDirection
 * and ImageRotation from the culture name, so layout direction follows the culture each time it is
 * read.
 */
using Bridario.MobileApp.Client.AppToolKit.Assets.Languages;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Infrastructure.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.ClientApp.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        private string title = string.Empty;
        private bool isBusy;
        private bool isRunning;
        private bool isRefreshing;
        private LocalizedResources resources;
        private FlowDirection flowDirection;
        private int imageRotation;
        /// <summary>
        /// Static, so each new view model overwrites it with its own resources; it holds those of
        /// the most recently constructed instance.
        /// </summary>
        public static LocalizedResources LangResourcesRef { get; set; }

        public BaseViewModel()
        {
            Resources = new LocalizedResources(typeof(Lang),
                   LanguageServices.Instance.CurrentThreadLangage);

            LangResourcesRef = Resources;
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }
        public bool IsRunning
        {
            get { return isRunning; }
            set { SetProperty(ref isRunning, value); }
        }
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set { SetProperty(ref isRefreshing, value); }
        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        public LocalizedResources Resources
        {
            get
            {
                // A case-sensitive substring test: any culture name containing "tn" gives
                // right-to-left layout with images turned 180 degrees, and every other name resets
                // to MatchParent and 0. Because these setters notify on change, the first read
                // after a culture switch raises two extra PropertyChanged events.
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
            set { SetProperty<LocalizedResources>(ref resources, value); }
        }

        public FlowDirection FlowDirection
        {
            get { return flowDirection; }
            set { SetProperty<FlowDirection>(ref flowDirection, value); }
        }

        public int ImageRotation
        {
            get { return imageRotation; }
            set { SetProperty<int>(ref imageRotation, value); }
        }

        /// <summary>
        /// Equal values, judged by EqualityComparer&lt;T&gt;.Default, return false and raise
        /// nothing; otherwise the value is stored, onChanged runs, then the caller's property name
        /// is announced.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Copying the handler first keeps an unsubscribe between the null check and the call
            // from throwing.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
