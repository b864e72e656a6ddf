/*
 * Runs a profile menu page that shows one of six sub-views in a single container: profile editing,
 * addresses, and four fetched documents. The user picks a view with the menu buttons or with
 * horizontal swipes. A view key string such as "EditeProfile" passes through InitStateBtns, which
 * maps it to a title and a ViewsList index, then through SetView and OpenViewAsync, which add the
 * view to contentContainer, animate it in and scroll its button into sight. CurrentViewIndex and
 * LastViewRef are the state shared by button taps and swipes. Each constructor also publishes its
 * progress bar, labels, bottom sheet and loader command through static properties for other code.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.CheckItem;
using Bridario.MobileApp.Client.AppToolKit.Enums;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.AppAggregateModels;
using Bridario.MobileApp.Client.ClientApp.Configs;
using Bridario.MobileApp.Client.ClientApp.Models;
using Bridario.MobileApp.Client.ClientApp.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.ProfileMenuViewModels;
using Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.ProfileMenuViews;
using Bridario.MobileApp.Client.ClientApp.Views.SharedPages.SharedViews;
using Bridario.MobileApp.Client.Infrastructure.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileMenuPage : ContentPage
    {



        #region------------------------------------[ Fields ]-------------------------------------

        /// <summary>
        /// Receives a view key string and is shared by all six menu buttons. It stays null until
        /// InitPage has finished loading ViewsList, so taps before then have no command to run.
        /// </summary>
        public Command OpenViewCommand { get; set; }

        #endregion




        #region--------------------------------[ Properties ]------------------------------------

        /// <summary>
        /// The view most recently opened through OpenViewAsync. OpenViewCommand checks it to decide
        /// whether to play the close animation before clearing the container.
        /// </summary>
        ContentView LastViewRef { get; set; }

        /// <summary>
        /// Six entries in a fixed order that must match the indexes used in InitStateBtns and the 0
        /// to 5 bounds in the swipe handlers: profile 0, addresses 1, help 2, about 3, privacy 4,
        /// terms 5.
        /// </summary>
        List<ProfileMenuItem> ViewsList { get; set; }

        /// <summary>
        /// Index into ViewsList of the view on screen. SetView and the swipe handlers keep it
        /// within 0 to 5.
        /// </summary>
        public int CurrentViewIndex { get; set; }
        LocalizedResources LangResources { get; set; }

        /// <summary>
        /// Static references to the controls of the most recently constructed page. Each
        /// constructor overwrites them, so they point at the latest instance's controls.
        /// </summary>
        public static ProgressBar ProfileProgressBar { get; set; }
        public static Span ProfileCompleteSpan { get; set; }
        public static Label PofileCompleteLabel { get; set; }
        public static Command SetScreenLoaderRunning { get; set; }
        public static BottomSheet BottomSheetRef { get; set; }

        #endregion




        #region--------------------------------[ Constructors ]------------------------------------

        public ProfileMenuPage(string viewType)
        {
            InitializeComponent();
            // InitPage is async void and awaits document downloads, so the constructor continues
            // past this call before ViewsList, OpenViewCommand and the button commands exist.
            InitPage(viewType);


            ProfileMenu_ViewModel viewModel = new ProfileMenu_ViewModel();
            LangResources = viewModel.Resources;
            BindingContext = viewModel;

            ProfileProgressBar = profileProgressBar;
            ProfileCompleteSpan = profileCompleteSpan;
            PofileCompleteLabel = profileCompleteLabel;
            BottomSheetRef = bottomSheet;

            // Passes this page's progress bar to the edit-profile view model command.
            EditeProfileViewModel.SetProgressBarValueCommandRef.Execute(profileProgressBar);
            // Lets other code show or hide this page's screen loader by executing the command with
            // true or false.
            SetScreenLoaderRunning = new Command<bool>((v) =>
            {
                screenLoader.IsRunning = v;
            });
        }

        public ProfileMenuPage(bool isProfileCompletion)
        {
            InitializeComponent();

            // Always starts on the profile editor whatever the caller wants. Hiding the button
            // strip below keeps the user on that view.
            InitPage(viewType: "EditeProfile");

            ProfileMenu_ViewModel viewModel = new ProfileMenu_ViewModel();
            LangResources = viewModel.Resources;
            BindingContext = viewModel;

            this.btnScrollView.IsVisible = false;

            ProfileProgressBar = profileProgressBar;
            ProfileCompleteSpan = profileCompleteSpan;
            PofileCompleteLabel = profileCompleteLabel;
            BottomSheetRef = bottomSheet;

            EditeProfileViewModel.SetProgressBarValueCommandRef.Execute(profileProgressBar);
            SetScreenLoaderRunning = new Command<bool>((v) =>
            {
                screenLoader.IsRunning = v;
            });
        }

        public ProfileMenuPage(bool isProfileCompletion, 
                               bool isBecameProvider, Action saveBecomeProviderRequest)
        {
            InitializeComponent();

            // Skips InitPage, so ViewsList, OpenViewCommand and the button commands are never set
            // up for this instance. The edit view is built here with the become-provider callback
            // and opened directly, without being awaited.
            _ = OpenViewAsync(new EditeProfileView(true, saveBecomeProviderRequest), LanguageServices.Instance.Resources["Edite_profile"]);

            ProfileMenu_ViewModel viewModel = new ProfileMenu_ViewModel();
            LangResources = viewModel.Resources;
            BindingContext = viewModel;

            this.btnScrollView.IsVisible = false;

            ProfileProgressBar = profileProgressBar;
            ProfileCompleteSpan = profileCompleteSpan;
            PofileCompleteLabel = profileCompleteLabel;
            BottomSheetRef = bottomSheet;

            EditeProfileViewModel.SetProgressBarValueCommandRef.Execute(profileProgressBar);
            SetScreenLoaderRunning = new Command<bool>((v) =>
            {
                screenLoader.IsRunning = v;
            });
        }

        #endregion




        #region--------------------------------[ Methods ]--------------------------------------

        private async void InitPage(string viewType)
        {
            try
            {
                // Must complete first because both InitStateBtns and OpenViewCommand index into
                // ViewsList.
                await InitListViews();

                // Passing true as the first state makes the matching button show itself as tapped,
                // since no user tap has happened yet.
                InitStateBtns(viewType, true);
                OpenViewCommand = new Command<string>(async (v) =>
                {
                    // Temporary accounts may open every view except profile and address editing.
                    // For those two keys they get the sign-up alert instead.
                    if (!AppConfigCurrentUser.IsTempAccount ||
                         AppConfigCurrentUser.IsTempAccount && v != "EditeProfile" && v != "EditeAddress")
                    {
                        if (LastViewRef != null)
                            await CloseViewAsync(LastViewRef);

                        contentContainer.Children.Clear();
                        // Passes false because the user's own tap already selected the button, so
                        // it is not tapped again in code.
                        InitStateBtns(v, false);
                    }
                    else
                        await GlobalServices.GetSignupAlertAsync();

                });
                // Has to run after OpenViewCommand is assigned above; otherwise every button would
                // receive a null command.
                InitButtonCommands();
            }
            catch (Exception ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, typeof(ProfileMenuPage).Name, "Init");
            }
        }
        /// <summary>
        /// Only the first-state path marks the button as tapped. Later calls leave the button as
        /// the user's tap set it.
        /// </summary>
        private async void InitBtnState(CheckButton btn, bool isFirstState)
        {
            if (isFirstState)
                btn.InitButtonTapped();
        }
        private async Task InitListViews()
        {
            // The four document fetches run one after another. ViewsList is assigned only after
            // all of them succeed, so if any fetch throws it stays null.
            ViewsList = new List<ProfileMenuItem>()
            {
                new ProfileMenuItem(new EditeProfileView(), profileBtn),
                new ProfileMenuItem(new ManageAddressesView(), addressBtn),
                new ProfileMenuItem(new DocumentView(await AppDocsServices.GetDocPerTypeAsync(DocumentType.Help_FAQ)), helpBtn),
                new ProfileMenuItem(new DocumentView(await AppDocsServices.GetDocPerTypeAsync(DocumentType.About)), aboutBtn),
                new ProfileMenuItem(new DocumentView(await AppDocsServices.GetDocPerTypeAsync(DocumentType.Privacy)), privacyBtn),
                new ProfileMenuItem(new DocumentView(await AppDocsServices.GetDocPerTypeAsync(DocumentType.Terms)), termBtn)
            };
        }
        private void InitButtonCommands()
        {
            profileBtn.Command = OpenViewCommand;
            addressBtn.Command = OpenViewCommand;
            helpBtn.Command = OpenViewCommand;
            aboutBtn.Command = OpenViewCommand;
            privacyBtn.Command = OpenViewCommand;
            termBtn.Command = OpenViewCommand;
        }
        private async void InitStateBtns(string viewType, bool isFirstState)
        {
            try
            {
                // Maps a view key to its localized title and its ViewsList index. An unknown key
                // matches no case and nothing opens.
                switch (viewType)
                {
                    case "EditeProfile":
                        SetView(isFirstState, LanguageServices.Instance.Resources["Edite_profile"], index: 0, viewType);
                        break;
                    case "EditeAddress":
                        SetView(isFirstState, LanguageServices.Instance.Resources["My_adresses"], index: 1, viewType);
                        break;
                    case "Help_FQA":
                        SetView(isFirstState, LanguageServices.Instance.Resources["Help_FAQ"], index: 2, viewType);
                        break;
                    case "AboutUs":
                        SetView(isFirstState, LanguageServices.Instance.Resources["About_us"], index: 3, viewType);
                        break;
                    case "PrivacyPolicy":
                        SetView(isFirstState, LanguageServices.Instance.Resources["Privacy_policy"], index: 4, viewType);
                        break;
                    case "TermOfUse":
                        SetView(isFirstState, LanguageServices.Instance.Resources["Terms_use"], index: 5, viewType);
                        break;
                }
            }
            catch (Exception ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, typeof(ProfileMenuPage).Name, nameof(InitStateBtns));
            }
        }
        /// <summary>
        /// Order matters here. The button state and title are updated first, and CurrentViewIndex
        /// is set before the view is opened, so a swipe during the open animation moves from the
        /// new index.
        /// </summary>
        private async void SetView(bool isFirstState, string title, int index, string viewType)
        {
            try
            {
                InitBtnState(ViewsList[index].ButtonItem, isFirstState);
                SetPageTitle(title);
                CurrentViewIndex = index;
                await OpenViewAsync(ViewsList[index].ViewItem, viewType);
            }
            catch (Exception ex)
            {
                await ToastServices.DisplayToastAsync(LanguageServices.Instance.Resources["something_goes_wrong"], InfoType.Error);
                TrackServices.TrackException(ex, typeof(ProfileMenuPage).Name, nameof(SetView));
            }
        }
        private async void SetPageTitle(string text)
        {
            try
            {
                // Fades the old title out over 250 ms, swaps the text, then fades it back in over
                // 250 ms.
                if (pageTitleLabel != null)
                    await pageTitleLabel.FadeTo(0, 250);

                pageTitleLabel.Text = text;

                await pageTitleLabel.FadeTo(1, 250);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, typeof(ProfileMenuPage).Name, nameof(SetPageTitle));
            }
        }
        public async Task OpenViewAsync(ContentView view, string viewType)
        {
            try
            {
                string btnNameRef = string.Empty;
                // Translates the view key into the XAML name of its menu button so FindByName can
                // locate it. An unmatched key leaves the name empty.
                switch (viewType)
                {
                    case "EditeProfile":
                        btnNameRef = "profileBtn";
                        break;
                    case "EditeAddress":
                        btnNameRef = "addressBtn";
                        break;
                    case "Help_FQA":
                        btnNameRef = "helpBtn";
                        break;
                    case "AboutUs":
                        btnNameRef = "aboutBtn";
                        break;
                    case "PrivacyPolicy":
                        btnNameRef = "privacyBtn";
                        break;
                    case "TermOfUse":
                        btnNameRef = "termBtn";
                        break;
                }
                Element btn = (Element)this.FindByName(btnNameRef);

                contentContainer.Children.Add(view);

                // The fade-in is started without awaiting, so it runs alongside the 500 ms slide
                // back to the origin. Both use the same duration and easing.
                _ = contentContainer.FadeTo(1, 500, Easing.CubicInOut);
                await contentContainer.TranslateTo(0, 0, 500, Easing.CubicInOut);

                LastViewRef = view;
                // Scrolls the button strip so the selected button lands at the end of the visible
                // area, with no animation.
                if(btn != null)
                    await btnScrollView.ScrollToAsync(btn, ScrollToPosition.End, false);
            }
            catch (Exception e)
            {
                TrackServices.TrackException(e, typeof(ProfileMenuPage).Name, nameof(OpenViewAsync));
            }
        }
        public async Task CloseViewAsync(ContentView view)
        {
            try
            {
                uint animtationTime = 400;

                // The 800 ms fade-out is not awaited and runs past the 400 ms slide down by 1500
                // units.
                _ = contentContainer.FadeTo(0, 800, Easing.CubicInOut);
                await contentContainer.TranslateTo(0, 1500, animtationTime, Easing.CubicInOut);
                // Reuses 400 as an X offset and jumps there in 1 ms. The container ends at X 400,
                // Y 0, so the following OpenViewAsync slides it in from the right to 0, 0.
                await contentContainer.TranslateTo(animtationTime, 0, 1, Easing.CubicInOut);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, typeof(ProfileMenuPage).Name, nameof(CloseViewAsync));
            }
        }
        private async void SwipeLeftToTheRightViewAsync(object sender, SwipedEventArgs e)
        {
            try
            {
                if(contentContainer != null)
                    if (CurrentViewIndex > 0)
                    {
                        // Going back from index 1 or 2 would land on profile or addresses, which
                        // temporary accounts may not open. For example, from help at index 2 they
                        // get the alert, while from about at index 3 they move to help.
                        if (AppConfigCurrentUser.IsTempAccount && CurrentViewIndex <= 2)
                        {
                            await GlobalServices.GetSignupAlertAsync();
                            return;
                        }
                        --CurrentViewIndex;
                        // The current view slides out to the right over 500 ms. The container then
                        // jumps to X -500 in 1 ms so the previous view enters from the left.
                        await contentContainer.TranslateTo(500, 0, 500, Easing.CubicInOut);
                        await contentContainer.TranslateTo(-500, 0, 1, Easing.CubicInOut);

                        // Marks the new index's button as tapped so the button strip follows the
                        // swipe.
                        ViewsList[CurrentViewIndex].ButtonItem.InitButtonTapped();

                        contentContainer.Children.Clear();
                        contentContainer.Children.Add(ViewsList[CurrentViewIndex].ViewItem);
                        await contentContainer.TranslateTo(0, 0, 500, Easing.CubicInOut);
                    }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, typeof(ProfileMenuPage).Name, nameof(SwipeLeftToTheRightViewAsync));
            }
        }
        private async void SwipeRightToTheLeftViewAsync(object sender, SwipedEventArgs e)
        {
            try
            {
                // Also checks ViewsList because it can be null, for example after a failed
                // document fetch or when the page was built by the become-provider constructor.
                if (contentContainer != null && ViewsList != null)
                    if (CurrentViewIndex < 5)
                    {
                        ++CurrentViewIndex;
                        // Mirrors the backward swipe. The view leaves to the left, the container
                        // jumps to X 500, and the next view slides in from the right.
                        await contentContainer.TranslateTo(-500, 0, 500, Easing.CubicInOut);
                        await contentContainer.TranslateTo(500, 0, 1, Easing.CubicInOut);

                        ViewsList[CurrentViewIndex].ButtonItem.InitButtonTapped();

                        contentContainer.Children.Clear();
                        contentContainer.Children.Add(ViewsList[CurrentViewIndex].ViewItem);
                        await contentContainer.TranslateTo(0, 0, 500, Easing.CubicInOut);
                    }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, typeof(ProfileMenuPage).Name, nameof(SwipeRightToTheLeftViewAsync));
            }
        }

        #endregion





        #region--------------------------------[ Override ]--------------------------------------

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Applies the theme colour to the status bar while this page is visible.
            // OnDisappearing restores the earlier colour.
            GlobalServices.SetStatusBarThemeColor("ThemeColor", true);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GlobalServices.ReturnLastStatusBarColor();
        }

        #endregion
    }
}
