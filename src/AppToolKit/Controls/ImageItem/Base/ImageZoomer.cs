/*
 * Lets its Content be pinched to zoom between 1x and 4x around a top-left anchor, dragged while
 * zoomed, and reset by a double tap. Pinch and pan both write Content.TranslationX/Y, clamped to
 * the same ranges. They share currentScale, and the pan handler ignores gestures while it is at
 * 1x. xOffset and yOffset hold the translation committed at the end of each gesture. Every running
 * update starts from them, so they must only change on Completed or Reset.
 */
using System;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem.Base
{
    /// <summary>
    /// Holds an image (its Content) that can be pinched to zoom (1x to 4x), panned while zoomed
    /// and reset with a double tap.
    /// </summary>
    public class ImageZoomer : ContentView
    {
        private const double MinScale = 1;
        private const double MaxScale = 4;

        /// <summary>
        /// startScale is Content.Scale when a pinch starts. currentScale is the running zoom, kept
        /// across gestures. xOffset and yOffset are the last committed translation.
        /// </summary>
        private double startScale = 1;
        private double currentScale = 1;
        private double xOffset;
        private double yOffset;

        public ImageZoomer()
        {
            IsClippedToBounds = true;

            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);

            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);

            var doubleTap = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
            doubleTap.Tapped += (s, e) => Reset();
            GestureRecognizers.Add(doubleTap);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
                return;

            switch (e.Status)
            {
                case GestureStatus.Started:
                    startScale = Content.Scale;
                    // Anchoring at the top-left makes scaling grow right and down. The translation
                    // maths and clamp ranges below assume this.
                    Content.AnchorX = 0;
                    Content.AnchorY = 0;
                    break;

                case GestureStatus.Running:
                    // e.Scale is the change since the previous update, so only (e.Scale - 1) is
                    // added, weighted by startScale. Example: starting at 2x, an update of 1.1
                    // adds 0.2, giving 2.2, which is then clamped to [1, 4].
                    currentScale = Math.Max(MinScale, Math.Min(MaxScale, currentScale + (e.Scale - 1) * startScale));

                    // Keeps the point between the fingers where it is while the scale changes.
                    double renderedX = Content.X + xOffset;
                    double deltaX = renderedX / Width;
                    double deltaWidth = Width / (Content.Width * startScale);
                    // ScaleOrigin is a fraction of the view. This rescales it to a fraction of the
                    // content at its starting zoom, offset by where the content currently sits.
                    double originX = (e.ScaleOrigin.X - deltaX) * deltaWidth;

                    double renderedY = Content.Y + yOffset;
                    double deltaY = renderedY / Height;
                    double deltaHeight = Height / (Content.Height * startScale);
                    double originY = (e.ScaleOrigin.Y - deltaY) * deltaHeight;

                    // The content is shifted left/up by the origin point's share of the added
                    // size, so the point under the fingers stays put.
                    double targetX = xOffset - (originX * Content.Width) * (currentScale - startScale);
                    double targetY = yOffset - (originY * Content.Height) * (currentScale - startScale);

                    // Example: at 2x on a 300-wide content, TranslationX is kept between -300 and
                    // 0. The scaled 600-wide image can then never leave a gap on either side.
                    Content.TranslationX = Clamp(targetX, -Content.Width * (currentScale - 1), 0);
                    Content.TranslationY = Clamp(targetY, -Content.Height * (currentScale - 1), 0);
                    Content.Scale = currentScale;
                    break;

                case GestureStatus.Completed:
                    // Offsets are committed only when the gesture ends; running updates keep
                    // measuring from the old values.
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // At 1x there is nothing to move; the swipe recognizers of the page get the gesture.
            if (Content == null || currentScale <= MinScale)
                return;

            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // TotalX/TotalY are cumulative since the pan began, so they are added to the
                    // committed offset, not to the current translation.
                    Content.TranslationX = Clamp(xOffset + e.TotalX, -Content.Width * (currentScale - 1), 0);
                    Content.TranslationY = Clamp(yOffset + e.TotalY, -Content.Height * (currentScale - 1), 0);
                    break;

                case GestureStatus.Completed:
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }

        private void Reset()
        {
            if (Content == null)
                return;

            // Both scales go back to 1, so the next pinch starts fresh and panning is ignored
            // again. The anchors stay at 0.
            currentScale = startScale = 1;
            xOffset = yOffset = 0;
            Content.Scale = 1;
            Content.TranslationX = 0;
            Content.TranslationY = 0;
        }

        private static double Clamp(double value, double min, double max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
    }
}
