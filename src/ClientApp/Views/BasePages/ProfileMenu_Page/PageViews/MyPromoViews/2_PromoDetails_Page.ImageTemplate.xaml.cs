/*
 * Builds the view for one promo image item: a two-by-two grid with a cached image filling it and a
 * left and a right arrow laid over its edges. The image's source is bound to the item's own
 * binding context, so each item is shown directly as a picture. Taps on the arrows go to the
 * owning page's SwipeLeft_Tapped and SwipeRight_Tapped handlers through the root field, so root
 * must be set before LoadDataTemplate is called. Each call builds a new grid, so every item gets
 * its own controls and gesture recognizers.
 */
namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages.ProfileMenu_Page.PageViews.MyPromoViews
{
    public partial class PromoDetails_Page : global::Xamarin.Forms.ContentPage
    {
        private sealed class PromoImageTemplate
        {
            internal object[] parentValues;
            /// <summary>
            /// Page that receives the arrow taps; it is read while the grid is built, so a null
            /// value makes LoadDataTemplate throw rather than produce a grid.
            /// </summary>
            internal PromoDetails_Page root;

            internal object LoadDataTemplate()
            {
                var grid = new global::Xamarin.Forms.Grid
                {
                    RowDefinitions =
                    {
                        new global::Xamarin.Forms.RowDefinition { Height = (global::Xamarin.Forms.GridLength)new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("50") },
                        new global::Xamarin.Forms.RowDefinition { Height = (global::Xamarin.Forms.GridLength)new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*") }
                    },
                    ColumnDefinitions =
                    {
                        new global::Xamarin.Forms.ColumnDefinition { Width = (global::Xamarin.Forms.GridLength)new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("50") },
                        new global::Xamarin.Forms.ColumnDefinition { Width = (global::Xamarin.Forms.GridLength)new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*") }
                    }
                };
                // Gives each grid its own name scope, so names registered inside one item do not
                // clash with the page or with other items.
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(grid, new global::Xamarin.Forms.Internals.NameScope());

                var promoImage = new global::FFImageLoading.Forms.CachedImage
                {
                    Aspect = global::Xamarin.Forms.Aspect.AspectFill,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Fill
                };
                // Spanning both rows and both columns makes the image cover the whole grid, not
                // just one cell.
                global::Xamarin.Forms.Grid.SetRowSpan(promoImage, 2);
                global::Xamarin.Forms.Grid.SetColumnSpan(promoImage, 2);
                // The path "." binds to the binding context itself, so the item must be something
                // the image can use as a source.
                promoImage.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, new global::Xamarin.Forms.Binding("."));
                grid.Children.Add(promoImage);

                var leftTap = new global::Xamarin.Forms.TapGestureRecognizer();
                leftTap.Tapped += root.SwipeLeft_Tapped;
                // Reuses the right-arrow asset turned by 180 degrees to point left.
                var leftArrow = new global::FFImageLoading.Svg.Forms.SvgCachedImage
                {
                    Margin = new global::Xamarin.Forms.Thickness(10, 0, 0, 0),
                    Source = global::Bridario.MobileApp.Client.AppToolKit.Utils.Images.Arrow_right,
                    Rotation = 180,
                    WidthRequest = 15,
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
                    GestureRecognizers = { leftTap }
                };
                // Spans the whole grid like the image; Start alignment with the left margin keeps
                // the arrow on the left edge, vertically centred over the picture.
                global::Xamarin.Forms.Grid.SetRowSpan(leftArrow, 2);
                global::Xamarin.Forms.Grid.SetColumnSpan(leftArrow, 2);
                grid.Children.Add(leftArrow);

                var rightTap = new global::Xamarin.Forms.TapGestureRecognizer();
                rightTap.Tapped += root.SwipeRight_Tapped;
                var rightArrow = new global::FFImageLoading.Svg.Forms.SvgCachedImage
                {
                    Margin = new global::Xamarin.Forms.Thickness(0, 0, 10, 0),
                    Source = global::Bridario.MobileApp.Client.AppToolKit.Utils.Images.Arrow_right,
                    WidthRequest = 15,
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
                    GestureRecognizers = { rightTap }
                };
                // Spans the whole grid like the image; End alignment with the right margin keeps
                // this arrow on the right edge.
                global::Xamarin.Forms.Grid.SetRowSpan(rightArrow, 2);
                global::Xamarin.Forms.Grid.SetColumnSpan(rightArrow, 2);
                grid.Children.Add(rightArrow);

                return grid;
            }
        }
    }
}
