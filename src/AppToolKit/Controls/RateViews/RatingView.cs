/*
 * Draws a row of star glyphs, one per equal grid column, each inside a clipping box whose width
 * reveals part of the star. Changing Count or ColorOn rebuilds the stars, while Value, RatingType
 * and a new size only resize the clip boxes. Each star's fill comes from rounding Value by
 * RatingType and subtracting the star's index.
 */
using System;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.RateViews
{
    /// <summary>
    /// How RatingView fills the star that Value ends in.
    /// </summary>
    public enum RatingType
    {
        Full,
        Half,
        Floating
    }

    /// <summary>
    /// Read-only star rating: Count stars of which Value are drawn in ColorOn, the rest left
    /// empty (two RatingViews on top of each other give a coloured rating over a grey one). With
    /// RatingType Floating the last star is filled by the fraction of Value, Half rounds to half
    /// stars and Full to whole stars.
    /// </summary>
    public class RatingView : ContentView
    {
        private const string StarGlyph = "\u2605";

        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(RatingView), 0d,
                propertyChanged: (b, o, n) => ((RatingView)b).UpdateFill());

        public static readonly BindableProperty CountProperty =
            BindableProperty.Create(nameof(Count), typeof(int), typeof(RatingView), 5,
                propertyChanged: (b, o, n) => ((RatingView)b).BuildStars());

        public static readonly BindableProperty ColorOnProperty =
            BindableProperty.Create(nameof(ColorOn), typeof(Color), typeof(RatingView), Color.Gold,
                propertyChanged: (b, o, n) => ((RatingView)b).BuildStars());

        public static readonly BindableProperty RatingTypeProperty =
            BindableProperty.Create(nameof(RatingType), typeof(RatingType), typeof(RatingView), RatingType.Full,
                propertyChanged: (b, o, n) => ((RatingView)b).UpdateFill());

        private readonly Grid starsGrid;

        public RatingView()
        {
            starsGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            Content = starsGrid;
            BuildStars();
        }

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int Count
        {
            get => (int)GetValue(CountProperty);
            set => SetValue(CountProperty, value);
        }

        public Color ColorOn
        {
            get => (Color)GetValue(ColorOnProperty);
            set => SetValue(ColorOnProperty, value);
        }

        public RatingType RatingType
        {
            get => (RatingType)GetValue(RatingTypeProperty);
            set => SetValue(RatingTypeProperty, value);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            UpdateFill();
        }

        private void BuildStars()
        {
            // Both the children and the column definitions are cleared, so a smaller Count leaves
            // no empty columns; each star then gets an equal star-sized column.
            starsGrid.Children.Clear();
            starsGrid.ColumnDefinitions.Clear();

            for (int i = 0; i < Count; i++)
            {
                starsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // Each star sits in a clipping box whose width shows the filled part of it.
                var clip = new ContentView
                {
                    IsClippedToBounds = true,
                    HorizontalOptions = LayoutOptions.Start,
                    Content = new Label
                    {
                        Text = StarGlyph,
                        TextColor = ColorOn,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    }
                };
                // Placing clip i in column i keeps child order equal to star order, which
                // UpdateFill relies on when it derives each star's fill from its index.
                starsGrid.Children.Add(clip, i, 0);
            }

            UpdateFill();
        }

        private void UpdateFill()
        {
            // Returns when there are no stars to fill or the grid has not been created yet.
            if (Count <= 0 || starsGrid == null)
                return;

            // Value is clamped to 0..Count, then rounded half away from zero: 3.3 becomes 3 with
            // Full, becomes 3.5 with Half (6.6 rounds to 7, then is halved) and stays 3.3 with
            // Floating.
            double value = Math.Max(0, Math.Min(Count, Value));
            switch (RatingType)
            {
                case RatingType.Full:
                    value = Math.Round(value, MidpointRounding.AwayFromZero);
                    break;
                case RatingType.Half:
                    value = Math.Round(value * 2, MidpointRounding.AwayFromZero) / 2;
                    break;
            }

            // Before layout Width is not positive, so only visibility is updated here and sizes
            // wait for OnSizeAllocated.
            double starWidth = Width > 0 ? Width / Count : 0;

            for (int i = 0; i < starsGrid.Children.Count; i++)
            {
                var clip = (ContentView)starsGrid.Children[i];
                // Star i is filled by value minus i, clamped to 0..1. With 3.5, stars 0 to 2 get
                // 1, star 3 gets 0.5, and star 4 gets 0 and is hidden.
                var fill = Math.Max(0, Math.Min(1, value - i));

                clip.IsVisible = fill > 0;

                if (starWidth > 0)
                {
                    // The label keeps the full star width while its clip box narrows, so the glyph
                    // is cut rather than squeezed. At Width 200 with five stars, each star is 40
                    // wide with font size 36, and a half star's box is 20 wide.
                    clip.Content.WidthRequest = starWidth;
                    ((Label)clip.Content).FontSize = starWidth * 0.9;
                    clip.WidthRequest = starWidth * fill;
                }
            }
        }
    }
}
