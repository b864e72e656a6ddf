/*
 * Renders a bound list of image items as a horizontal sequence of tiles inside the XAML container
 * named stack, with tapping any tile opening a carousel popup of all images. Assigning a new
 * Images list triggers Init, which clears stack, sorts the list by Position in place, then builds
 * either a two-tile preview or a pattern of one big tile followed by a column of two small tiles,
 * repeated. ShowFew is read only when Images changes, so it must be set before Images to take
 * effect. Errors are reported through TrackServices and not rethrown.
 */
using FFImageLoading.Forms;
using Bridario.MobileApp.Client.AppToolKit.Controls.Popups;
using Bridario.MobileApp.Client.AppToolKit.Models;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using Bridario.MobileApp.Client.Shared.Extensions;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwipeImages : ContentView
    {
        public SwipeImages()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to null, in which case Init draws nothing. Only assigning a different list
        /// reference re-renders; adding or removing items in the current list does not raise a
        /// property change.
        /// </summary>
        public static readonly BindableProperty ImagesProperty = BindableProperty.Create(nameof(Images), typeof(List<Bridario.MobileApp.Client.AppToolKit.Models.ImageItem>), typeof(SwipeImages), default(List<Models.ImageItem>), BindingMode.TwoWay, propertyChanged: null);

        public List<Bridario.MobileApp.Client.AppToolKit.Models.ImageItem> Images
        {
            get => (List<Bridario.MobileApp.Client.AppToolKit.Models.ImageItem>)GetValue(ImagesProperty);
            set => SetValue(ImagesProperty, value);
        }

        /// <summary>
        /// Chooses the two-tile preview over the six-tile layout, but only when Images changes
        /// afterwards.
        /// </summary>
        public static readonly BindableProperty ShowFewProperty = BindableProperty.Create(nameof(ShowFew), typeof(bool), typeof(SwipeImages), false, BindingMode.TwoWay, propertyChanged: null);

        public bool ShowFew
        {
            get => (bool)GetValue(ShowFewProperty);
            set => SetValue(ShowFewProperty, value);
        }

        /// <summary>
        /// Set around pushing the popup in the tap handler of each tile.
        /// </summary>
        bool IsBusy { get; set; }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Every other property change, including ShowFew, is ignored here, so the tiles are
            // rebuilt only on a new Images value.
            if (propertyName == ImagesProperty.PropertyName)
            {
                Init();
            }
        }

        private void Init()
        {
            try
            {
                if (Images != null)
                {
                    // Clearing first keeps repeated Images assignments from stacking tiles on top
                    // of the previous ones.
                    stack.Children.Clear();
                    // The sort is copied out before Clear because OrderBy is lazy and would
                    // otherwise read the list after it is emptied; OrderBy is stable, so items
                    // with equal Position keep their relative order. Rewriting the bound list
                    // mutates the caller's list in place without firing another property change.
                    var sorted = Images.OrderBy(i => i.Position).ToList();
                    Images.Clear();
                    Images.AddRange(sorted);
                    if (ShowFew)
                    {
                        ShowFewPictures();
                    }
                    else
                    {
                        ShowPictures(6);
                    }
                }
            }
            catch (Exception e)
            {
                TrackServices.TrackException(e, nameof(SwipeImages), nameof(Init));
            }
        }

        /// <summary>
        /// Shows at most two tiles: the first item as a big tile and, if there is a second, a
        /// shorter tile covered by a tinted "More" overlay. With one image only the big tile
        /// appears; later items are never shown.
        /// </summary>
        private void ShowFewPictures()
        {
            try
            {
                var total = Images.Count;

                for (int i = 0; i < 2; i++)
                {
                    if (i + 1 > total)
                    {
                        return;
                    }
                    else
                    {
                        if (i == 0)
                        {
                            //big image
                            stack.Children.Add(GetImage(Images[i]));
                        }
                        else if (i == 1 && Images.Count() > 1)
                        {
                            // The Grid stacks the image, a semi-transparent box and the label on
                            // the same cell so the overlay sits on top of the picture.
                            Grid grid = new Grid()
                            {
                                BackgroundColor = Color.Transparent
                            };

                            PancakeView img = GetImage(Images[i]);
                            img.HeightRequest = 140;
                            grid.Children.Add(img);

                            // BoxView and Label are input transparent so taps fall through to the
                            // image's own tap recognizer and still open the carousel.
                            grid.Children.Add(new BoxView
                            {
                                HeightRequest = 140,
                                WidthRequest = 115,
                                BackgroundColor = Colors.PrimaryColor,
                                Opacity = 0.6,
                                InputTransparent = true,
                                CornerRadius = 10
                            });

                            grid.Children.Add(new Label
                            {
                                Text = LanguageServices.Instance.Resources["More"],
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                FontSize = Dimensions.FONT_SIZE_SMALL,
                                TextColor = Color.White,
                                FontFamily = "Poppins_Medium",
                                InputTransparent = true
                            });
                            stack.Children.Add(grid);

                        }
                    }
                }
            }
            catch (Exception e)
            {
                TrackServices.TrackException(e, nameof(SwipeImages), nameof(ShowFewPictures));
            }
        }

        /// <summary>
        /// Lays out up to totalShowedPictures items cycling position 0, 1, 2: 0 adds a big tile, 1
        /// starts a column with one small tile, 2 adds a second small tile and commits the column.
        /// Example with 8 images and a limit of 6: big, column(2,3), big, column(5, 6 with "More");
        /// images 7 and 8 are only reachable through the carousel. With 7 images the sixth tile
        /// gets no overlay.
        /// </summary>
        private void ShowPictures(int totalShowedPictures)
        {
            try
            {
                // Tracks whether the last item was committed to stack; it is false only while a
                // column holds a single tile.
                var added = false;
                var position = 0;
                StackLayout layout = null;
                // Remembers the lone tile of an unfinished column so it can be shown as a big tile
                // after the loop.
                var unfinishedColumnPhoto = new Models.ImageItem();
                var total = Images.Count;

                for (int i = 0; i < totalShowedPictures; i++)
                {
                    if (i + 1 > total)
                    {
                        break;
                    }
                    else
                    {
                        if (position == 0)
                        {
                            //big image
                            stack.Children.Add(GetImage(Images[i]));
                            position += 1;
                            added = true;
                        }
                        else if (position == 1)
                        {
                            // The column is not yet added to stack; it is added only when its
                            // second tile arrives.
                            layout = new StackLayout();
                            layout.Children.Add(GetImage(Images[i], false));
                            unfinishedColumnPhoto = Images[i];
                            position += 1;
                            added = false;
                            // Marks the column as headless so Xamarin.Forms layout compression can
                            // skip creating a native renderer for it.
                            CompressedLayout.SetIsHeadless(layout, true);
                        }
                        else if (position == 2)
                        {
                            //show more pictures
                            if (i + 1 == totalShowedPictures && total > totalShowedPictures + 1)
                            {
                                // Reached only on the last allowed slot and when more than
                                // totalShowedPictures + 1 images exist, so the overlay signals
                                // hidden images.
                                Grid grid = new Grid()
                                {
                                    BackgroundColor = Color.Transparent
                                };

                                PancakeView img = GetImage(Images[i], false);
                                img.HeightRequest = 170;
                                grid.Children.Add(img);

                                grid.Children.Add(new BoxView
                                {
                                    HeightRequest = 90,
                                    WidthRequest = 60,
                                    BackgroundColor = Colors.PrimaryColor,
                                    Opacity = 0.6,
                                    InputTransparent = true,
                                    CornerRadius = 10
                                });

                                grid.Children.Add(new Label
                                {
                                    Text = LanguageServices.Instance.Resources["More"],
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                    FontSize = Dimensions.FONT_SIZE_SMALL,
                                    TextColor = Color.White,
                                    FontFamily = "Poppins_Medium",
                                    InputTransparent = true
                                });

                                // Position is not reset here because this is the final loop
                                // iteration.
                                layout.Children.Add(grid);
                                stack.Children.Add(layout);

                                added = true;
                            }
                            else
                            {
                                // Completes the column with a second small tile, commits it and
                                // restarts the cycle with a big tile.
                                layout.Children.Add(GetImage(Images[i], false));
                                stack.Children.Add(layout);
                                position = 0;
                                added = true;
                            }
                        }
                    }
                }

                // When the list ends after a column's first tile, that column was never added, so
                // its image is shown alone as a big tile instead. Example: with 2 images the
                // result is two big tiles.
                if (!added)
                {
                    stack.Children.Add(GetImage(unfinishedColumnPhoto));
                }
            }
            catch (Exception e)
            {
                TrackServices.TrackException(e, nameof(SwipeImages), nameof(ShowPictures));
            }
        }

        /// <summary>
        /// Same cycle as ShowPictures, but over every item with no limit and no "More" overlay.
        /// </summary>
        private void ShowAllPictures()
        {
            try
            {
                var added = false;
                var position = 0;
                StackLayout layout = null;
                var unfinishedColumnPhoto = new Models.ImageItem();

                foreach (var p in Images)
                {
                    if (position == 0)
                    {
                        //big image
                        stack.Children.Add(GetImage(p));
                        position += 1;
                        added = true;
                    }
                    else if (position == 1)
                    {
                        layout = new StackLayout();
                        layout.Children.Add(GetImage(p, false));

                        unfinishedColumnPhoto = p;
                        position += 1;
                        added = false;
                        CompressedLayout.SetIsHeadless(layout, true);
                    }
                    else if (position == 2)
                    {
                        layout.Children.Add(GetImage(p, false));
                        stack.Children.Add(layout);
                        position = 0;
                        added = true;
                    }
                }
                if (!added)
                {
                    stack.Children.Add(GetImage(unfinishedColumnPhoto));
                }
            }
            catch (Exception e)
            {
                TrackServices.TrackException(e, nameof(SwipeImages), nameof(ShowAllPictures));
            }
        }

        /// <summary>
        /// Builds a rounded tile, 170 by 220 when big and 115 by 170 when small, with the image
        /// clipped to fill it. Callers may override HeightRequest on the returned view.
        /// </summary>
        private PancakeView GetImage(Models.ImageItem imageItem, bool isBig = true)
        {
            try
            {
                var pv = new PancakeView
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    CornerRadius = 10,
                    HeightRequest = isBig ? 220 : 170,
                    WidthRequest = isBig ? 170 : 115,
                    Content = new CachedImage
                    {
                        Aspect = Aspect.AspectFill,
                        Source = imageItem.Image,
                        HeightRequest = isBig ? 220 : 170,
                        WidthRequest = isBig ? 170 : 115,
                        IsOpaque = false
                    }
                };

                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                // The handler captures imageItem, so each tile opens the carousel at its own
                // item's Position, passing the sources of the whole, already sorted, list.
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        // PushPopupAsync is not awaited, so the next line runs as soon as the push
                        // has started.
                        Application.Current.MainPage.Navigation.PushPopupAsync(new CarouselImagePopUp
                        {
                            ImageSources = Images.ToCastedList(i => i.Image),
                            Position = imageItem.Position
                        });
                        IsBusy = false;
                    }
                };
                pv.GestureRecognizers.Add(tapGestureRecognizer);

                return pv;
            }
            catch (Exception e)
            {
                TrackServices.TrackException(e, nameof(SwipeImages), nameof(GetImage));
            }

            // Returned after a logged failure so callers always receive a view to add to the
            // layout.
            return new PancakeView();
        }
    }
}
