/*
 * Shows one rating's details: the constructor fills labels, an image and four star controls
 * directly from the given rate item, after setting a new view model as binding context.
 */
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Rate;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views.Rate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetRateViewDetails : ContentView
    {
        #region Constructors
        public GetRateViewDetails(GetRateItemResponse rateItem)
        {
            InitializeComponent();
            BindingContext = new GetRateViewDetailsViewModel();

            // Midpoints round away from zero, so a final rate of 2.5 shows as 3 rather than the
            // default banker's 2.
            this.finalRateLabel.Text = Math.Round(rateItem.FinalRate, MidpointRounding.AwayFromZero).ToString();
            this.clientNameLabel.Text = rateItem.RatedName;
            this.clientImage.Source = rateItem.RatedImageURI;
            // Ceiling rounds each partial score up, so a rate of 3.2 lights four stars.
            this.qualityServStars.SelectedStarValue = (int)Math.Ceiling(rateItem.ServiceQualityRate);
            this.serviceCostsStars.SelectedStarValue = (int)Math.Ceiling(rateItem.PriceQualityRate);
            this.ponctualityServStars.SelectedStarValue = (int)Math.Ceiling(rateItem.PunctualityRate);
            this.politenessServStars.SelectedStarValue = (int)Math.Ceiling(rateItem.PolitnessRate);
            // Only the description label's visibility depends on the text being blank; the
            // filtered description text is assigned either way.
            this.descriptionLabel.IsVisible = !string.IsNullOrWhiteSpace(rateItem.Description);
            this.descriptionRateLabel.Text = Services.AppServices.GlobalServices.FilterCurseWords(rateItem.Description);
        }
        #endregion
    }
}
