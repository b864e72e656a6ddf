/*
 * Draws a horizontal bar as two boxes in one grid cell. The fill is added after the track, so it
 * lies on top, and it is anchored at the start. Layout sets both corner radii and recomputes the
 * fill width, and Progress changes recompute it too. The colour properties write straight into the
 * boxes.
 */
using System;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ProgressBar
{
    /// <summary>
    /// Rounded progress bar: a track in OffColor with the part Progress (0..1) of it filled in
    /// OnColor from the start side. Drawn with two BoxViews.
    /// </summary>
    public class SkiaProgressBar : ContentView
    {
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(nameof(Progress), typeof(double), typeof(SkiaProgressBar), 0d,
                propertyChanged: (b, o, n) => ((SkiaProgressBar)b).UpdateFill());

        public static readonly BindableProperty OnColorProperty =
            BindableProperty.Create(nameof(OnColor), typeof(Color), typeof(SkiaProgressBar), Color.Default,
                propertyChanged: (b, o, n) => ((SkiaProgressBar)b).fill.Color = (Color)n);

        public static readonly BindableProperty OffColorProperty =
            BindableProperty.Create(nameof(OffColor), typeof(Color), typeof(SkiaProgressBar), Color.Default,
                propertyChanged: (b, o, n) => ((SkiaProgressBar)b).track.Color = (Color)n);

        private readonly BoxView track;
        private readonly BoxView fill;

        public SkiaProgressBar()
        {
            track = new BoxView();
            // The fill starts at zero width, so nothing shows before the first layout.
            fill = new BoxView { HorizontalOptions = LayoutOptions.Start, WidthRequest = 0 };

            // Without an OnColor set, the bar fills in the theme's primary colour.
            fill.SetDynamicResource(BoxView.ColorProperty, "PrimaryColor");

            var grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            grid.Children.Add(track);
            grid.Children.Add(fill);
            Content = grid;
        }

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public Color OnColor
        {
            get => (Color)GetValue(OnColorProperty);
            set => SetValue(OnColorProperty, value);
        }

        public Color OffColor
        {
            get => (Color)GetValue(OffColorProperty);
            set => SetValue(OffColorProperty, value);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Half the height rounds the ends into semicircles; a height of 8 gives a radius of 4.
            var radius = new CornerRadius(height / 2);
            track.CornerRadius = radius;
            fill.CornerRadius = radius;

            UpdateFill();
        }

        private void UpdateFill()
        {
            // Width is not positive before the first layout, so the fill width is then set from
            // OnSizeAllocated instead. Progress is clamped to 0..1: at Width 300, a Progress of
            // 0.25 gives 75, 1.4 gives 300 and -0.2 gives 0.
            if (Width > 0)
                fill.WidthRequest = Width * Math.Max(0, Math.Min(1, Progress));
        }
    }
}
