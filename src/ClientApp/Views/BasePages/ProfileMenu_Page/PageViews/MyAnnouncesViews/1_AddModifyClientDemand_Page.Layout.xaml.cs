/*
 * Builds this page's whole view in code: a title bar, a horizontal strip of six picture slots, a
 * description editor, category and address sections, and a validate button. Every control gets its
 * text, visibility and commands by binding, by property name, to the view model set as
 * BindingContext.
 */
using System.ComponentModel;
using Bridario.MobileApp.Client.AppToolKit.Controls;
using Bridario.MobileApp.Client.AppToolKit.Controls.Buttons;
using Bridario.MobileApp.Client.AppToolKit.Controls.Editors;
using Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem;
using FFImageLoading.Svg.Forms;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.ProfileMenuViewModels.MyAnnouncesViewModels;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyAnnouncesViews
{
    public partial class AddModifyClientDemand_Page : ContentPage
    {
        private ScrollView picScroll;
        private GalleryItem pic_0;
        private GalleryItem pic_1;
        private GalleryItem pic_2;
        private GalleryItem pic_3;
        private GalleryItem pic_4;
        private GalleryItem pic_5;
        private StackLayout catStack;
        private BottomSheet bottomSheet;
        private ScreenLoader loader;

        /// <summary>
        /// Children of the root grid share one cell and are layered in the order they are added, so
        /// the loader covers both the bottom sheet and the scrolling form.
        /// </summary>
        private void InitializeComponent()
        {
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            // Navigation bar title
            var titleGrid = new Grid
            {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new OnIdiom<GridLength> { Phone = new GridLength(27), Tablet = new GridLength(30) } });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });

            var titlePadding = new OnPlatform<Thickness>
            {
                Android = new Thickness(5, 0),
                iOS = new Thickness(25, 0, 0, 0)
            };
            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = "Poppins_Bold",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Dimensions.FONT_SIZE_LARGE,
                LineBreakMode = LineBreakMode.TailTruncation,
                Padding = titlePadding
            };
            titleLabel.SetBinding(Label.TextProperty, "PageJobTitle");
            titleLabel.SetDynamicResource(Label.TextColorProperty, "ActiveTextColor");
            Grid.SetColumn(titleLabel, 1);
            titleGrid.Children.Add(titleLabel);
            NavigationPage.SetTitleView(this, titleGrid);

            BindingContext = new AddModifyClientDemand_ViewModel();

            // Main content
            var contentStack = new StackLayout
            {
                Padding = Dimensions.PADDING_SIZE_DEFAULT,
                Spacing = 10
            };

            // Pictures
            var picturesStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            pic_0 = CreateGalleryItem("Picture0");
            pic_1 = CreateGalleryItem("Picture1");
            pic_2 = CreateGalleryItem("Picture2");
            pic_3 = CreateGalleryItem("Picture3");
            pic_4 = CreateGalleryItem("Picture4");
            pic_5 = CreateGalleryItem("Picture5");
            picturesStack.Children.Add(pic_0);
            picturesStack.Children.Add(pic_1);
            picturesStack.Children.Add(pic_2);
            picturesStack.Children.Add(pic_3);
            picturesStack.Children.Add(pic_4);
            picturesStack.Children.Add(pic_5);

            picScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = picturesStack
            };
            contentStack.Children.Add(picScroll);

            // Description
            var descriptionGrid = new Grid();
            descriptionGrid.SetBinding(FlowDirectionProperty, "FlowDirection");
            descriptionGrid.RowDefinitions.Add(new RowDefinition { Height = new OnIdiom<GridLength> { Phone = new GridLength(22), Tablet = new GridLength(27) } });
            descriptionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var descriptionLabel = new Label
            {
                FontFamily = "Poppins_Medium",
                FontSize = Dimensions.FONT_SIZE_SMALL
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Resources[Description]");
            descriptionLabel.SetBinding(FlowDirectionProperty, "FlowDirection");
            descriptionLabel.SetDynamicResource(Label.TextColorProperty, "ActiveTextColor");
            descriptionGrid.Children.Add(descriptionLabel);

            var descriptionFrame = new Frame
            {
                CornerRadius = 5f,
                Padding = Dimensions.PADDING_SIZE_EXTRA_SMALL,
                HasShadow = false
            };
            descriptionFrame.SetDynamicResource(BackgroundColorProperty, "ThemeColor");
            Grid.SetRow(descriptionFrame, 1);

            var descriptionEditor = new CustomEditor
            {
                FontFamily = "Poppins_Regular",
                AutoSize = EditorAutoSizeOption.TextChanges,
                FontSize = Dimensions.FONT_SIZE_SMALL,
                Keyboard = Keyboard.Text,
                BackgroundColor = Color.Transparent
            };
            descriptionEditor.SetBinding(FlowDirectionProperty, "FlowDirection");
            descriptionEditor.SetBinding(Editor.TextProperty, "Description");
            descriptionEditor.SetDynamicResource(Editor.TextColorProperty, "ActiveTextColor");
            descriptionEditor.SetDynamicResource(Editor.PlaceholderColorProperty, "PlaceholderTextColor");
            descriptionEditor.SetBinding(Editor.PlaceholderProperty, "Resources[Description]");
            descriptionFrame.Content = descriptionEditor;
            descriptionGrid.Children.Add(descriptionFrame);
            contentStack.Children.Add(descriptionGrid);

            // Categories
            var categoryGrid = new Grid
            {
                RowSpacing = 0,
                HeightRequest = new OnIdiom<double> { Phone = 70, Tablet = 75 }
            };
            categoryGrid.SetBinding(IsVisibleProperty, "IsDisplayCatVisible");
            categoryGrid.SetBinding(FlowDirectionProperty, "FlowDirection");
            categoryGrid.RowDefinitions.Add(new RowDefinition { Height = new OnIdiom<GridLength> { Phone = new GridLength(22), Tablet = new GridLength(27) } });
            categoryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var categoryLabel = new Label
            {
                FontFamily = "Poppins_Medium",
                FontSize = Dimensions.FONT_SIZE_SMALL
            };
            categoryLabel.SetBinding(Label.TextProperty, "Resources[Choose_category]");
            categoryLabel.SetDynamicResource(Label.TextColorProperty, "ActiveTextColor");
            categoryGrid.Children.Add(categoryLabel);

            catStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            var categoryScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = catStack
            };
            Grid.SetRow(categoryScroll, 1);
            categoryGrid.Children.Add(categoryScroll);
            contentStack.Children.Add(categoryGrid);

            var addCategoryButton = new Button
            {
                Padding = new Thickness(10, 0),
                ImageSource = "add_yellow",
                CornerRadius = 5
            };
            addCategoryButton.SetBinding(Button.TextProperty, "Resources[Choose_announce_category]");
            addCategoryButton.SetBinding(IsVisibleProperty, "IsDisplayBtnCatVisible");
            addCategoryButton.SetDynamicResource(BackgroundColorProperty, "ThemeColor");
            addCategoryButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
            addCategoryButton.SetBinding(Button.CommandProperty, "AddCategoryCommand");
            contentStack.Children.Add(addCategoryButton);

            // Address
            var addressGrid = new Grid { RowSpacing = 0 };
            addressGrid.SetBinding(IsVisibleProperty, "IsDisplayAddressVisible");
            addressGrid.SetBinding(FlowDirectionProperty, "FlowDirection");
            addressGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.6, GridUnitType.Star) });
            addressGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var addressLabel = new Label
            {
                FontFamily = "Poppins_Medium",
                FontSize = Dimensions.FONT_SIZE_SMALL
            };
            addressLabel.SetBinding(Label.TextProperty, "Resources[Displayed_address]");
            addressLabel.SetDynamicResource(Label.TextColorProperty, "ActiveTextColor");
            addressGrid.Children.Add(addressLabel);

            var addressFrame = new Frame
            {
                Padding = Dimensions.PADDING_SIZE_SMALL,
                HasShadow = false,
                CornerRadius = 5f
            };
            addressFrame.SetDynamicResource(BackgroundColorProperty, "ThemeColor");
            Grid.SetRow(addressFrame, 1);
            var addressTap = new TapGestureRecognizer();
            addressTap.SetBinding(TapGestureRecognizer.CommandProperty, "AddAddressCommand");
            addressFrame.GestureRecognizers.Add(addressTap);

            var addressContentGrid = new Grid { ColumnSpacing = 10 };
            addressContentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
            addressContentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var pinImage = new SvgCachedImage
            {
                Source = Images.Pin_address,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(pinImage, 0);
            addressContentGrid.Children.Add(pinImage);

            var fullAddressLabel = new Label
            {
                FontSize = Dimensions.FONT_SIZE_DEFAULT,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            fullAddressLabel.SetBinding(Label.TextProperty, "FullAddress");
            fullAddressLabel.SetDynamicResource(Label.TextColorProperty, "ActiveTextColor");
            Grid.SetColumn(fullAddressLabel, 1);
            addressContentGrid.Children.Add(fullAddressLabel);

            addressFrame.Content = addressContentGrid;
            addressGrid.Children.Add(addressFrame);
            contentStack.Children.Add(addressGrid);

            var addAddressButton = new Button
            {
                Padding = new Thickness(10, 0),
                ImageSource = "add_yellow",
                CornerRadius = 5
            };
            addAddressButton.SetBinding(Button.TextProperty, "Resources[Add_address]");
            addAddressButton.SetDynamicResource(BackgroundColorProperty, "ThemeColor");
            addAddressButton.SetBinding(IsVisibleProperty, "IsDisplayBtnAddressVisible");
            addAddressButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
            addAddressButton.SetBinding(Button.CommandProperty, "AddAddressCommand");
            contentStack.Children.Add(addAddressButton);

            contentStack.Children.Add(new BoxView { HeightRequest = 10 });

            // Validation
            var validateButton = new SimpleButton();
            validateButton.SetBinding(Button.TextProperty, "PageJobTitle");
            validateButton.SetValue(Button.TextTransformProperty, TextTransform.Default);
            validateButton.SetValue(Button.PaddingProperty, new Thickness(20, 0));
            validateButton.SetBinding(Button.CommandProperty, "ValidateCommand");
            contentStack.Children.Add(validateButton);

            contentStack.Children.Add(new BoxView { HeightRequest = 20 });

            var mainScroll = new ScrollView { Content = contentStack };

            // Page root
            var rootGrid = new Grid();
            rootGrid.Children.Add(mainScroll);

            bottomSheet = new BottomSheet();
            bottomSheet.SetDynamicResource(BottomSheet.CardColorProperty, "ThemeColor");
            rootGrid.Children.Add(bottomSheet);

            loader = new ScreenLoader();
            loader.SetBinding(ScreenLoader.IsRunningProperty, "IsRunning");
            rootGrid.Children.Add(loader);

            Content = rootGrid;
        }

        private GalleryItem CreateGalleryItem(string picturePath)
        {
            var item = new GalleryItem
            {
                HeightRequest = 250,
                WidthRequest = 250
            };
            // Each slot passes itself as the parameter of both commands, so the shared view model
            // commands can tell which slot was tapped or cleared.
            item.SetValue(GalleryItem.CommandParamaterProperty, item);
            item.SetValue(GalleryItem.CloseCommandParamaterProperty, item);
            item.SetValue(GalleryItem.ImageInputTransparentProperty, true);
            item.SetValue(GalleryItem.IsGalleryImageProperty, false);
            // For example, "Picture3" binds this slot's image to the view model's Picture3
            // property.
            item.SetBinding(GalleryItem.SourceProperty, picturePath);
            item.SetBinding(GalleryItem.CommandProperty, "ChangeGalleryPicCommand");
            item.SetBinding(GalleryItem.CloseCommandProperty, "RemoveGalleryPicCommand");
            return item;
        }
    }
}
