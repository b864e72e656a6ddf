/*
 * Builds five tappable images in a horizontal row once, then refreshes their sources and sizes
 * whenever any property changes. Tapping image n sets SelectedStarValue to n, the two-way binding
 * can push that back to its source, and the change callback repaints the row.
 */
using System;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.RateViews
{
    /// <summary>
    /// Row of five star images: the first SelectedStarValue show FillStarImage, the others
    /// EmptyStarImage. Tapping a star selects up to it (unless the bar is InputTransparent).
    /// </summary>
    public class RattingBar : StackLayout
    {
        private const int StarCount = 5;

        public static readonly BindableProperty SelectedStarValueProperty =
            BindableProperty.Create(nameof(SelectedStarValue), typeof(int), typeof(RattingBar), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RattingBar)b).UpdateStars());

        public static readonly BindableProperty EmptyStarImageProperty =
            BindableProperty.Create(nameof(EmptyStarImage), typeof(string), typeof(RattingBar), null,
                propertyChanged: (b, o, n) => ((RattingBar)b).UpdateStars());

        public static readonly BindableProperty FillStarImageProperty =
            BindableProperty.Create(nameof(FillStarImage), typeof(string), typeof(RattingBar), null,
                propertyChanged: (b, o, n) => ((RattingBar)b).UpdateStars());

        public static readonly BindableProperty ImageWidthProperty =
            BindableProperty.Create(nameof(ImageWidth), typeof(double), typeof(RattingBar), 20d,
                propertyChanged: (b, o, n) => ((RattingBar)b).UpdateStars());

        public RattingBar()
        {
            Orientation = StackOrientation.Horizontal;
            Spacing = 5;

            for (int i = 1; i <= StarCount; i++)
            {
                // The loop counter is copied because the lambda would otherwise capture the single
                // loop variable and see its final value 6 for every star.
                var value = i;
                var star = new Image { Aspect = Aspect.AspectFit };
                star.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedStarValue = value) });
                Children.Add(star);
            }

            UpdateStars();
        }

        public int SelectedStarValue
        {
            get => (int)GetValue(SelectedStarValueProperty);
            // Values set through this setter are clamped to 0..5, so -2 gives 0 and 9 gives 5.
            set => SetValue(SelectedStarValueProperty, Math.Max(0, Math.Min(StarCount, value)));
        }

        public string EmptyStarImage
        {
            get => (string)GetValue(EmptyStarImageProperty);
            set => SetValue(EmptyStarImageProperty, value);
        }

        public string FillStarImage
        {
            get => (string)GetValue(FillStarImageProperty);
            set => SetValue(FillStarImageProperty, value);
        }

        public double ImageWidth
        {
            get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        private void UpdateStars()
        {
            for (int i = 0; i < Children.Count; i++)
            {
                var star = (Image)Children[i];
                // Each star is a square of ImageWidth on each side, 20 by default.
                star.WidthRequest = ImageWidth;
                star.HeightRequest = ImageWidth;
                // Image i is filled when its index is below the value, so 3 fills the first three
                // images and 0 leaves all of them empty.
                star.Source = i < SelectedStarValue ? FillStarImage : EmptyStarImage;
            }
        }
    }
}
