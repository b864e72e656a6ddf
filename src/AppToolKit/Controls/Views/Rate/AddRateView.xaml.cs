/*
 * Lets the user rate a provider with four star scores and a description, or edit or remove an
 * existing rating. One constructor sets the view up for a new rating with a save callback; the
 * other fills the fields from an existing rating and shows the remove button. When the user taps
 * send, the remove button's visibility decides whether a put or a post request is built and handed
 * to the caller's callback, so the view itself sends nothing.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.ServiceCategoryAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Rate;
using Bridario.MobileApp.Client.Infrastructure.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views.Rate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddRateView : ContentView
    {
        /// <summary>
        /// A plain property, not bindable; it is read and written only in SendButton_Clicked.
        /// </summary>
        public bool IsBusy { get; set; }
        /// <summary>
        /// Set only by the create constructor, so it is null in edit mode.
        /// </summary>
        private Action<PostRateRequest> SaveAction { get; set; }

        /// <summary>
        /// Set only by the edit constructor, so it is null in create mode.
        /// </summary>
        private Action<PutRateRequest> ModifyAction { get; set; }
        private Action<int> RemoveAction { get; set; }

        private LocalizedResources LangResources { get; set; }

        /// <summary>
        /// Null in create mode; the edit paths read its Id.
        /// </summary>
        private GetRateItemResponse RateItem { get; set; }

        public AddRateView(string providerName,
                           string providerPic, 
                           System.Collections.Generic.IEnumerable<ServiceCategory> categories,
                           Action<PostRateRequest> saveAction)
        {
            InitializeComponent();
            var vm = new AddRateViewModel();
            LangResources = vm.Resources;
            BindingContext = vm;
            
            providerNameLabel.Text = providerName;
            providerImage.Source = providerPic;

            // The categories only fill the stack's items and are not put into the request built on
            // send.
            BindableLayout.SetItemsSource(categoryStack, categories);

            SaveAction = saveAction;
        }

        public AddRateView(string providerName,
                           string providerPic,
                           GetRateItemResponse rateItem,
                           Action<int> removeAction,
                           Action<PutRateRequest> modifyAction)
        {
            InitializeComponent();
            var vm = new AddRateViewModel();
            LangResources = vm.Resources;
            BindingContext = vm;

            RateItem = rateItem;

            providerNameLabel.Text = providerName;
            providerImage.Source = providerPic;

            RemoveAction = removeAction;
            ModifyAction = modifyAction;

            // rateItem is dereferenced right away, so a null rating fails here.
            descrptionEditor.Text = rateItem.Description;

            // The (int) cast drops any fraction, so 3.7 shows as 3 stars.
            qualityServStars.SelectedStarValue = (int)rateItem.ServiceQualityRate;
            serviceCostsStars.SelectedStarValue = (int)rateItem.PriceQualityRate;
            ponctualityServStars.SelectedStarValue = (int)rateItem.PunctualityRate;
            politenessServStars.SelectedStarValue = (int)rateItem.PolitnessRate;

            // This visibility is the mode switch: SendButton_Clicked builds a modify request
            // whenever the remove button is visible.
            removeButton.IsVisible = true;
        }

        private async void SendButton_Clicked(object sender, EventArgs e)
        {
            if (!IsBusy)
            {
                IsBusy = true;

                // In edit mode the put request carries RateItem.Id; in create mode the post
                // request has no Id.
                if (removeButton.IsVisible)
                {
                    ModifyAction
                        .Invoke(new PutRateRequest
                        {
                            Id = RateItem.Id,
                            Description = descrptionEditor.Text,
                            ServiceQualityRate = qualityServStars.SelectedStarValue,
                            PriceQualityRate = serviceCostsStars.SelectedStarValue,
                            PunctualityRate = ponctualityServStars.SelectedStarValue,
                            PolitnessRate = politenessServStars.SelectedStarValue
                        });
                }
                else
                {
                    SaveAction
                        .Invoke(new PostRateRequest
                        {
                            Description = descrptionEditor.Text,
                            ServiceQualityRate = qualityServStars.SelectedStarValue,
                            PriceQualityRate = serviceCostsStars.SelectedStarValue,
                            PunctualityRate = ponctualityServStars.SelectedStarValue,
                            PolitnessRate = politenessServStars.SelectedStarValue
                        });
                }

                // The callbacks run synchronously, so this delay keeps IsBusy true for 50 ms after
                // them, and a second tap inside that window is ignored.
                await Task.Delay(TimeSpan.FromMilliseconds(50));

                IsBusy = false;
            }
        }

        private void RemoveButton_Clicked(object sender, EventArgs e)
        {
            // Depends on RemoveAction and RateItem, which only the edit constructor sets; there is
            // no IsBusy check here, so each tap invokes the callback.
            RemoveAction.Invoke(RateItem.Id);
        }
    }
}
