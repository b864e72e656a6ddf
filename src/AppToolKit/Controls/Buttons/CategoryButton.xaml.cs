/*
 * Shows one service category as a rounded, tappable tile. The constructor stores the category,
 * sets the icon from its IconURI and starts filling the name label in the current thread's
 * language. A bindable flag switches the background between the CatBackColor and ThemeColor
 * dynamic resources. A tap navigates to the category by its Id and then logs the event. Each
 * handler catches exceptions and reports them through TrackServices instead of rethrowing them.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Services.DataServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Buttons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryButton : PancakeView
    {
        /// <summary>
        /// Defaults to false, and a change is raised only when the value differs, so neither
        /// background resource is applied here until the flag is first set to true.
        /// </summary>
        public static readonly BindableProperty IsUndefaultBackgroundColorProperty =
            BindableProperty.Create(nameof(IsUndefaultBackgroundColor), typeof(bool), typeof(CategoryButton),false);

        public bool IsUndefaultBackgroundColor
        {
            get => (bool)GetValue(IsUndefaultBackgroundColorProperty);
            set => SetValue(IsUndefaultBackgroundColorProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            try
            {
                if(propertyName == IsUndefaultBackgroundColorProperty.PropertyName)
                {
                    if (IsUndefaultBackgroundColor)
                    {
                        // SetDynamicResource keeps the color tied to the resource key, so a later
                        // change to that key in the resource dictionaries repaints the tile.
                        this.SetDynamicResource(BackgroundColorProperty, "CatBackColor");
                    }
                    else
                    {
                        this.SetDynamicResource(BackgroundColorProperty, "ThemeColor");
                    }
                }

            }
            catch(Exception ex)
            {
                TrackServices.TrackException(ex, nameof(CategoryButton), nameof(OnPropertyChanged));
            }
        }
        private ServiceCategory Category { get;  set; }
        public CategoryButton(ServiceCategory category)
        {
            InitializeComponent();

            Category = category;
            catImage.Source = category.IconURI;

            // Not awaited: when the language must be loaded first, the label text is set after the
            // constructor has already returned.
            InitCatName();
        }

        private async void InitCatName()
        {
            try
            {
                CultureInfo info = LanguageServices.Instance.CurrentThreadLangage;
                if (info == null)
                {
                    info = await LanguageServices.Instance.InitCurrentThreadLanguageAsync();
                }

                // The culture name is checked in order: a name containing "tn" gets Name_AR, then
                // one containing "fr" gets Name_FR, and any other culture falls back to Name.
                if (info.Name.Contains("tn"))
                {
                    catNameLabel.Text = Category.Name_AR;

                }
                else if (info.Name.Contains("fr"))
                {
                    catNameLabel.Text = Category.Name_FR;
                }
                else
                {
                    catNameLabel.Text = Category.Name;
                }
            }
            catch(Exception ex)
            {
                TrackServices.TrackException(ex, nameof(CategoryButton), nameof(InitCatName));
            }
        }
        private async void Category_Tapped(object sender, EventArgs e)
        {
            try
            {
                 await ServiceCategoryServices.NavigateByCategoryAsync(Category.Id);

                // Runs only after navigation completes without throwing, so a failed navigation is
                // logged as an exception rather than as this event.
                TrackServices.TrackEvent($"Navigating to category \"{Category.Name}\" with Id: {Category.Id} ", nameof(CategoryButton), nameof(Category_Tapped), true);

            }
            catch(Exception ex)
            {
                TrackServices.TrackException(ex, nameof(CategoryButton), nameof(Category_Tapped));
            }
        }
    }
}
