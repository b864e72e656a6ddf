/*
 * Shows one rating entry in a list: when the bound rate item changes, it fills the image, name,
 * score, filtered description and date, and shows the modify button only when the item's RatedId
 * equals the current user's Id. The current user is loaded asynchronously from the constructor, so
 * either InitUser or InitComment may set the button's visibility first. Taps pass the whole rate
 * item to whichever command is bound.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ClientAggregateModels.UserAggregate;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.Rate;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.CommentItem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentItem
    {
        #region Properties

        public static readonly BindableProperty RateItemProperty =
            BindableProperty.Create(nameof(RateItem), typeof(GetRateItemResponse),
                typeof(CommentItem));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(Command),
                typeof(CommentItem));

        public static readonly BindableProperty ModifyCommandProperty =
            BindableProperty.Create(nameof(ModifyCommand), typeof(Command),
                typeof(CommentItem));

        /// <summary>
        /// Cached current user; stays null until InitUser's await completes.
        /// </summary>
        private User User { get; set; }
        
        #endregion

        #region Constructor

        public CommentItem()
        {
            InitializeComponent();

            // InitUser is async void, so the constructor returns before the user is loaded;
            // RateItem is usually still unbound here, leaving visibility to InitComment.
            InitUser();
        }

        #endregion

        #region Public 

        public GetRateItemResponse RateItem
        {
            get => (GetRateItemResponse) GetValue(RateItemProperty);
            set => SetValue(RateItemProperty, value);
        }

        public Command Command
        {
            get => (Command) GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
        
        public Command ModifyCommand
        {
            get => (Command) GetValue(ModifyCommandProperty);
            set => SetValue(ModifyCommandProperty, value);
        }
        
        #endregion

        #region Override Function 

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);

                // Only RateItem changes rebuild the view; every other property change just goes to
                // the base handler.
                if (propertyName == RateItemProperty.PropertyName)
                {
                    InitComment();
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed so one bad item does not break list rendering.
                TrackServices.TrackException(e, "CommentItem", "OnPropertyChanged");
            }
        }

        #endregion

        #region Private Function

        private void Rate_Tapped(object sender, EventArgs e)
        {
            // Commands are optional and receive the full RateItem as parameter; CanExecute is not
            // consulted.
            if (Command != null)
                Command.Execute(RateItem);
        }

        private void ModifyRate_Tapped(object sender, EventArgs e)
        {
            if (ModifyCommand != null) 
                ModifyCommand.Execute(RateItem);
        }
        
        private async void InitUser()
        {
            try
            {
                User = await UserServices.GetUserAsync(false);

                // RateItem may have been bound while the await was pending, so visibility is
                // applied here for that ordering.
                if (RateItem != null)
                {
                    modifyButton.IsVisible = RateItem.RatedId == User.Id;
                }
            }
            catch (Exception e)
            {
                TrackServices.TrackException(e, "CommentItem", "InitUser");
            }
        }
        
        private void InitComment()
        {
            try
            {
                if (RateItem != null)
                {
                    ratedImage.Source = RateItem.RatedImageURI;
                    nameLabel.Text = RateItem.RatedName;
                    // If FinalRate is fractional, the cast truncates it, so 4.7 displays as 4.
                    finalRateLabel.Text = ((int) RateItem.FinalRate).ToString();
                    descriptionLabel.Text =
                        GlobalServices.FilterCurseWords(RateItem.Description);
                    // Month abbreviations follow the current culture.
                    createdDateLabel.Text = RateItem.CreatedDate.ToString("d MMM yy");

                    if (User != null)
                    {
                        // Only reached once the user has loaded, so the button can be updated
                        // synchronously.
                        modifyButton.IsVisible = RateItem.RatedId == User.Id;
                    }
                    else
                    {
                        // The user has not loaded yet, so another load is started; whichever load
                        // completes sets the button's visibility.
                        InitUser();
                    }
                }
            }
            catch (Exception e)
            {
                TrackServices.TrackException(e, "CommentItem", "InitComment");
            }
        }
        
        #endregion
    }
}
