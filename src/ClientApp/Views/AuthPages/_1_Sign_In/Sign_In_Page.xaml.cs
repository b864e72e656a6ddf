/*
 * Builds the sign-in screen in code, binding its phone entry, language picker and login buttons to
 * a new Sign_In_ViewModel.
 */
using System;
using FFImageLoading.Svg.Forms;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.ClientApp.ViewModels.AuthViewModels._1_Sign_In_VIewModels;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace Bridario.MobileApp.Client.ClientApp.Views.AuthPages._1_Sign_In
{
    public partial class Sign_In_Page : ContentPage
    {
        /// <summary>
        /// The last children added to the wrapper grid, the bottom sheet and the loader, share its
        /// single cell and draw over the scrolling form.
        /// </summary>
        private void InitializeComponent()
        {
            _page = this;

            NavigationPage.SetHasNavigationBar(this, false);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);

            this.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            this.BindingContext = new Sign_In_ViewModel();

            container = new Grid();
            container.VerticalOptions = LayoutOptions.StartAndExpand;
            container.RowSpacing = 0;
            container.Padding = Dimensions.PADDING_SIZE_DEFAULT;

            container.HeightRequest = new OnIdiom<double>
            {
                Phone = 700,
                Tablet = 800
            };

            ColumnDefinition columnDefinition = new ColumnDefinition()
            {
                Width = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("*")
            };
            
            container.ColumnDefinitions.Add(columnDefinition);
            
            ColumnDefinition columnDefinition2 = new ColumnDefinition()
            {
                Width = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("*")
            };
            
            container.ColumnDefinitions.Add(columnDefinition2);
            
            ColumnDefinition columnDefinition3 = new ColumnDefinition()
            {
                Width = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("*")
            };
            
            container.ColumnDefinitions.Add(columnDefinition3);

            RowDefinition rowDefinition = new RowDefinition()
            {
                Height = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("1.5*")
            };
            
            container.RowDefinitions.Add(rowDefinition);
            
            RowDefinition rowDefinition2 = new RowDefinition()
            {
                Height = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("*")
            };
            container.RowDefinitions.Add(rowDefinition2);

            RowDefinition rowDefinition3 = new RowDefinition()
            {
                Height = new OnIdiom<GridLength>
                {
                    Phone =  (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("85"),
                    Tablet = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("100")
                }
            };
            
            container.RowDefinitions.Add(rowDefinition3);
            
            RowDefinition rowDefinition4 = new RowDefinition()
            {
                Height = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("*")
            };
            container.RowDefinitions.Add(rowDefinition4);
            
            RowDefinition rowDefinition5 = new RowDefinition()
            {
                Height = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("1.2*")
            };
            container.RowDefinitions.Add(rowDefinition5);
            
            RowDefinition rowDefinition6 = new RowDefinition()
            {
                Height = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("1.2*")
            };
            container.RowDefinitions.Add(rowDefinition6);
            
            RowDefinition rowDefinition7 = new RowDefinition()
            {
                Height = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("2.5*")
            };
            container.RowDefinitions.Add(rowDefinition7);
            
            RowDefinition rowDefinition8 = new RowDefinition()
            {
                Height = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString(".2")
            };
            container.RowDefinitions.Add(rowDefinition8);

            RowDefinition rowDefinition9 = new RowDefinition()
            {
                Height = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("1.2*")
            };
            container.RowDefinitions.Add(rowDefinition9);
            
            RowDefinition rowDefinition10 = new RowDefinition()
            {
                Height = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("1.3*")
            };
            container.RowDefinitions.Add(rowDefinition10);
            
            RowDefinition rowDefinition11 = new RowDefinition()
            {
                Height = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString(".5*")
            };
            container.RowDefinitions.Add(rowDefinition11);

            /* ********** Bottom Sheet ********** */
            bottomSheet = new AppToolKit.Controls.BottomSheet();

            /* ********** Lang Container ********** */
            langContainer = new Xamarin.Forms.PancakeView.PancakeView
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = Dimensions.PADDING_SIZE_EXTRA_SMALL,
                CornerRadius = (CornerRadius) Application.Current.Resources["RADIUS_LARGE"],
                WidthRequest = new OnIdiom<double>
                {
                    Phone = 100,
                    Tablet = 130
                },
                HeightRequest = new OnPlatform<double>
                {
                    iOS = 25,
                    Android = 25
                }
            };

            Grid.SetRow(langContainer, 0);
            Grid.SetColumn(langContainer, 1);
            Grid.SetColumnSpan(langContainer, 2);

            langContainer.SetBinding(
                VisualElement.FlowDirectionProperty, 
                new Binding("FlowDirection"));

            langContainer.SetDynamicResource(BackgroundColorProperty, "ThemeColor");

            /* ********** Language Picker Component ********** */
            Grid langGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var tapGestureRecognizer = new TapGestureRecognizer();

            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeLangCommand");

            tapGestureRecognizer.CommandParameter = bottomSheet;

            langGrid.GestureRecognizers.Add(tapGestureRecognizer);
            
            langGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString(".02*")
            });
            
            langGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString(".7*")
            });
            
            langGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("2*")
            });
            
            langGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString(".4*")
            });
            
            langGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString(".02*")
            });

            SvgCachedImage flagImage = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 21
            };

            flagImage.SetBinding(
                SvgCachedImage.SourceProperty,
                new Binding("FlagLang"));
            
            Frame flagContainer = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                Content = flagImage
            };

            Grid.SetColumn(flagContainer, 1);
            
            flagContainer.SetDynamicResource(BackgroundColorProperty, "ThemeColor");

            flagContainer.VerticalOptions = LayoutOptions.CenterAndExpand;
            flagContainer.HorizontalOptions = LayoutOptions.CenterAndExpand;
            flagContainer.CornerRadius = new OnPlatform<float>
            {
                Android = 15,
                iOS = 5
            };
            
            langGrid.Children.Add(flagContainer);
            
            Label activeLangLabel = new Label
            {
                FontFamily = "Poppins_Medium",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Dimensions.FONT_SIZE_SMALL,
                HeightRequest = new OnIdiom<double>
                {
                    Phone = 18,
                    Tablet =25
                }
            };

            Grid.SetColumn(activeLangLabel, 2);
            
            activeLangLabel.SetBinding(Label.TextProperty,"Resources[current_lang]");
            activeLangLabel.SetDynamicResource(Label.TextColorProperty, "ActiveTextColor");
            langGrid.Children.Add(activeLangLabel);
            
            string downTriangleStr = Images.Down_Triangle;

            SvgCachedImage downTriangleImage = new SvgCachedImage
            {
                Source = downTriangleStr
            };

            Grid.SetColumn(downTriangleImage, 3);
            
            langGrid.Children.Add(downTriangleImage);

            langContainer.Content = langGrid;
            
            container.Children.Add(langContainer);

            /* ********** Intro Container ********** */
            SvgCachedImage logoImage = new SvgCachedImage
            {
                HeightRequest = 60,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = Images.Bridario_Logo
            };

            Grid.SetRow(logoImage, 1);
            Grid.SetColumnSpan(logoImage, 3);

            container.Children.Add(logoImage);

            /* ********** Intro Label ********** */
            Span anyServiceSpan = new Span
            {
                FontFamily = "Poppins_Medium",
                FontSize = Dimensions.FONT_SIZE_DEFAULT,
                LineHeight = 1.8,
            };
            anyServiceSpan.SetBinding(Span.TextProperty, "Resources[any_service]");
            anyServiceSpan.SetDynamicResource(Span.TextColorProperty, "DisableTextColor");

            Span serviceMinuteChronoSpan = new Span
            {
                FontFamily = "Poppins_Regular",
                FontSize = Dimensions.FONT_SIZE_SMALL,
                LineHeight = 1.6,
            };
            serviceMinuteChronoSpan.SetBinding(Span.TextProperty, "Resources[service_minute_chrono]");
            serviceMinuteChronoSpan.SetDynamicResource(Span.TextColorProperty, "PlaceholderTextColor");

            introLabel = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text="\n",
                        },
                        anyServiceSpan,
                        new Span
                        {
                            Text="\n",
                        },
                        serviceMinuteChronoSpan
                    }
                },
                HorizontalTextAlignment = TextAlignment.Center
            };

            Grid.SetRow(introLabel, 2);
            Grid.SetColumnSpan(introLabel, 3);

            container.Children.Add(introLabel);
            
            /* ********** Login Container ********** */
            Xamarin.Forms.PancakeView.PancakeView phoneNumberContainer = new Xamarin.Forms.PancakeView.PancakeView
            {
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            Grid.SetRow(phoneNumberContainer, 4);
            Grid.SetColumnSpan(phoneNumberContainer, 3);

            phoneNumberContainer.SetDynamicResource(BackgroundColorProperty, "ThemeColor");

            phoneNumberContainer.CornerRadius = (CornerRadius) Application.Current.Resources["RADIUS_SMALL"];

            Grid phoneNumberGrid = new Grid
            {
                ColumnSpacing = 0,
                Padding = Dimensions.PADDING_SIZE_EXTRA_SMALL
            };
            
            phoneNumberGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("80")
            });
            
            phoneNumberGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("*")
            });
            
            StackLayout phoneNumberLabelsContainer = new StackLayout();

            phoneNumberLabelsContainer.Orientation = StackOrientation.Horizontal;

            SvgCachedImage countryFlagImage = new SvgCachedImage
            {
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = Images.TN
            };

            Grid.SetColumn(countryFlagImage, 0);
            
            phoneNumberLabelsContainer.Children.Add(countryFlagImage);

            Span countryCodeSpan = new Span
            {
                Text = "+216",
                FontSize = Dimensions.FONT_SIZE_SMALL
            };
            countryCodeSpan.SetDynamicResource(Span.TextColorProperty, "ActiveTextColor");

            Span separatorSpan = new Span
            {
                Text = "|",
                FontSize = Dimensions.FONT_SIZE_DEFAULT
            };
            separatorSpan.SetDynamicResource(Span.TextColorProperty, "PlaceholderTextColor");

            Label countryCodeLabel = new Label
            {
                FontFamily = "Poppins_Medium",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        countryCodeSpan,
                        new Span
                        {
                            Text = " "
                        },
                        separatorSpan
                    }
                }
            };

            Grid.SetColumn(countryCodeLabel, 1);
            
            phoneNumberLabelsContainer.Children.Add(countryCodeLabel);
            
            phoneNumberGrid.Children.Add(phoneNumberLabelsContainer);

            var userStoppedTypingBehavior = new Xamarin.CommunityToolkit.Behaviors.UserStoppedTypingBehavior
            {
                ShouldDismissKeyboardAutomatically = true
            };
            userStoppedTypingBehavior.SetBinding(Xamarin.CommunityToolkit.Behaviors.UserStoppedTypingBehavior.CommandProperty, "GoToNextPage");
            
            LeoJHarris.FormsPlugin.Abstractions.EnhancedEntry phoneNumberEntry = new LeoJHarris.FormsPlugin.Abstractions.EnhancedEntry
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "Poppins_Regular",
                FontSize = Dimensions.FONT_SIZE_SMALL,
                MaxLength = 8,
                Keyboard = (Keyboard) new KeyboardTypeConverter().ConvertFromInvariantString("Telephone"),
                BackgroundColor = Color.Transparent,
                Margin = new OnIdiom<Thickness>
                {
                    Tablet = new Thickness(0, 0, 0, -6)
                },
                Behaviors = {
                    userStoppedTypingBehavior
                }
                
            };

            Grid.SetColumn(phoneNumberEntry, 1);

            phoneNumberEntry.SetBinding(VisualElement.FlowDirectionProperty, "FlowDirection");
            phoneNumberEntry.SetBinding(Entry.TextProperty, "PhoneNumber");
            phoneNumberEntry.SetBinding(Entry.PlaceholderProperty, "Resources[enter_phone_number]");
            phoneNumberEntry.SetDynamicResource(Entry.TextColorProperty, "ActiveTextColor");
            phoneNumberEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "DisableTextColor");
            
            phoneNumberGrid.Children.Add(phoneNumberEntry);
            phoneNumberContainer.Content = phoneNumberGrid;
            container.Children.Add(phoneNumberContainer);

            AppToolKit.Controls.Buttons.SimpleButton initButton = new AppToolKit.Controls.Buttons.SimpleButton();

            Grid.SetRow(initButton, 5);
            Grid.SetColumnSpan(initButton, 3);
            
            initButton.SetBinding(Button.TextProperty, "Resources[Connect]");
            initButton.SetBinding(Button.CommandProperty, "GoToNextPage");
            container.Children.Add(initButton);
            
            orLabel = new Label
            {
                FontFamily = "Poppins_Regular",
                Padding = Dimensions.PADDING_SIZE_DEFAULT,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Dimensions.FONT_SIZE_SMALL,
            };
            Grid.SetRow(orLabel, 6);
            Grid.SetColumnSpan(orLabel, 3);
            orLabel.SetBinding(Label.TextProperty,"Resources[Or]");
            orLabel.SetDynamicResource(Label.TextColorProperty, "DisableTextColor");
            container.Children.Add(orLabel);
            
            /* ********** Separation "-----" ********** */
            separationLine = new Line
            {
                Stroke = new SolidColorBrush((Color) Application.Current.Resources["Whisper"]),
                Aspect = Stretch.Fill
            };

            Grid.SetRow(separationLine, 7);
            Grid.SetColumnSpan(separationLine, 3);
            
            container.Children.Add(separationLine);
            
            /* ********** Third party login ********** */
            thirdPartyLoginContainer = new Grid();

            Grid.SetRow(thirdPartyLoginContainer, 8);
            Grid.SetColumnSpan(thirdPartyLoginContainer, 3);
            
            thirdPartyLoginContainer.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("*")
            });
            
            thirdPartyLoginContainer.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("*")
            });

            thirdPartyLoginContainer.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new OnPlatform<GridLength>()
                {
                    Android = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("0"),
                    iOS = (GridLength) new GridLengthTypeConverter().ConvertFromInvariantString("*")
                }
            });

            fbButton = new Button
            {
                Text = "Facebook",
                FontFamily = "Poppins_Regular",
                TextColor = Color.FromHex("#3D6AD6"),
                TextTransform = TextTransform.None,
                FontSize = Dimensions.FONT_SIZE_SMALL,
                ImageSource = Images.Facebook
            };

            Grid.SetColumn(fbButton, 0);

            fbButton.SetDynamicResource(BackgroundColorProperty, "ThemeColor");

            fbButton.HeightRequest = 40;
            fbButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            fbButton.CornerRadius = 5;
            fbButton.Padding = Dimensions.PADDING_SIZE_SMALL;
            
            fbButton.SetBinding(Button.CommandProperty, "FbLogginCommand");

            thirdPartyLoginContainer.Children.Add(fbButton);
            
            googleButton = new Button
            {
                Text = "Google",
                FontFamily = "Poppins_Regular",
                TextColor = Color.FromHex("#B0A8B9"),
                TextTransform = TextTransform.None,
                FontSize = Dimensions.FONT_SIZE_SMALL,
                ImageSource = Images.Google
            };

            Grid.SetColumn(googleButton, 1);

            googleButton.SetDynamicResource(BackgroundColorProperty, "ThemeColor");

            googleButton.HeightRequest = 40;
            googleButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            googleButton.CornerRadius = 5;
            googleButton.Padding = Dimensions.PADDING_SIZE_SMALL;
            googleButton.SetBinding(Button.CommandProperty, "GoogleLoginCommand");
            googleButton.IsVisible =  new OnPlatform<bool>()
            {
                Android = true,
                iOS = false
            };
            thirdPartyLoginContainer.Children.Add(googleButton);
            
            Button appleButton = new Button
            {
                Padding = new Thickness(45, 0),
                Text = "Continue with Apple" ,
                TextColor = Color.Black,
                TextTransform = TextTransform.None,
                FontSize = Dimensions.FONT_SIZE_SMALL,
                ImageSource = Images.Apple_Logo
            };

            Grid.SetColumn(appleButton, 1);
            Grid.SetColumnSpan(appleButton, 2);

            appleButton.SetDynamicResource(BackgroundColorProperty, "ThemeColor");

            appleButton.HeightRequest = 40;
            appleButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            appleButton.CornerRadius = 5;

            appleButton.SetBinding(Button.CommandProperty, "AppleLoginCommand");
            appleButton.IsVisible =  new OnPlatform<bool>()
            {
                Android = false,
                iOS = true
            };
            thirdPartyLoginContainer.Children.Add(appleButton);

            container.Children.Add(thirdPartyLoginContainer);

            Span agreeSpan = new Span();
            agreeSpan.SetBinding(Span.TextProperty, "Resources[by_sigging_agree]");
            agreeSpan.SetDynamicResource(Span.TextColorProperty, "ActiveTextColor");

            var tapTermsGestureRecognizer = new TapGestureRecognizer
            {
                CommandParameter = "Terms"
            };
            tapTermsGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "GoToAppDocPage");

            Span termsSpan = new Span
            {
                GestureRecognizers =
                {
                    tapTermsGestureRecognizer
                },
                TextDecorations = (TextDecorations) new TextDecorationConverter().ConvertFromInvariantString("Underline")
            };
            termsSpan.SetBinding(Span.TextProperty, "Resources[Terme_condition]");
            termsSpan.SetDynamicResource(Span.TextColorProperty, "AzureRadiance");

            Span andSpan = new Span
            {
                Text = "&  ",
            };
            andSpan.SetDynamicResource(Span.TextColorProperty, "ActiveTextColor");

            var tapPrivacyGestureRecognizer = new TapGestureRecognizer
            {
                CommandParameter = "Privacy"
            };
            tapPrivacyGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "GoToAppDocPage");

            Span privacySpan = new Span
            {
                GestureRecognizers =
                {
                    tapPrivacyGestureRecognizer
                },
                TextDecorations = (TextDecorations) new TextDecorationConverter().ConvertFromInvariantString("Underline")
            };
            privacySpan.SetBinding(Span.TextProperty, "Resources[Privacy_policy]");
            privacySpan.SetDynamicResource(Span.TextColorProperty, "AzureRadiance");

            Label sigginTerms = new Label
            {
                FontFamily = "Poppins_Medium",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Dimensions.FONT_SIZE_SMALL,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        agreeSpan,
                        new Span
                        {
                            Text = "\n"
                        },
                        termsSpan,
                        new Span
                        {
                            Text = "  "
                        },
                        andSpan,
                        privacySpan
                    }
                }
            };

            Grid.SetRow(sigginTerms, 9);
            Grid.SetColumnSpan(sigginTerms, 3);

            container.Children.Add(sigginTerms);

            /* ********** Not Now ********** */
            notNowLabel  = new Label
            {
                FontFamily = "Poppins_Regular",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Dimensions.FONT_SIZE_SMALL
                
            };

            Grid.SetRow(notNowLabel, 10);
            Grid.SetColumnSpan(notNowLabel, 3);

            var tapNotNowGestureRecognizer = new TapGestureRecognizer();

            tapNotNowGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty,
                "NotNowCommand");

            notNowLabel.SetBinding(Label.TextProperty,"Resources[Not_now]");
            notNowLabel.SetDynamicResource(Label.TextColorProperty, "DisableTextColor");
            notNowLabel.GestureRecognizers.Add(tapNotNowGestureRecognizer);
            container.Children.Add(notNowLabel);
            
            AppToolKit.Controls.ScreenLoader sc = new AppToolKit.Controls.ScreenLoader();
            sc.SetBinding(AppToolKit.Controls.ScreenLoader.IsRunningProperty, "IsRunning");
            
            var scrollContainer = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            
            scrollContainer.Content = container;

            
            Grid wrapper = new Grid();
            wrapper.Children.Add(scrollContainer);
            wrapper.Children.Add(bottomSheet);
            wrapper.Children.Add(sc);


            
            _page.Content = wrapper;

        }
    }
}
