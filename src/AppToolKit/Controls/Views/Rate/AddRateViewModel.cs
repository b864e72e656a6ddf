/*
 * Tracks which rate category button is selected, switching off the previously chosen one whenever
 * the select command receives a different button, and reports any failure to the tracking service
 * instead of throwing.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Xamarin.CommunityToolkit.ObjectModel;
using Bridario.MobileApp.Client.ClientApp.ViewModels;
using System;
using Xamarin.Forms;
using Bridario.MobileApp.Client.AppToolKit.Controls.Buttons;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views.Rate {
    public class AddRateViewModel : BaseViewModel {

        /// <summary>
        /// The most recently selected button, null until the command first runs.
        /// </summary>
        private RateCategoryButton LastCheckedButton { get; set; }

        public AddRateViewModel() {

            SelectCategoryCommand = new Command<RateCategoryButton>((RateCategoryButton category) => {
                try {

                    // Re-selecting the same button leaves it enabled, and on the first selection
                    // there is no earlier button to switch off.
                    if (LastCheckedButton != null && category != LastCheckedButton) {
                        LastCheckedButton.IsEnable = false;
                    }

                    LastCheckedButton = category;

                } catch (Exception ex) {
                    TrackServices.TrackException(ex, "AddRateViewModel", "SelectCategoryCommand");
                }
            });
        }

        private Command selectCategoryCommand;
        /// <summary>
        /// SetProperty raises a change notification when the command is replaced.
        /// </summary>
        public Command SelectCategoryCommand {
            get {
                return selectCategoryCommand;
            }
            set {
                SetProperty(ref selectCategoryCommand, value, "SelectCategoryCommand");
            }
        }
    }
}
