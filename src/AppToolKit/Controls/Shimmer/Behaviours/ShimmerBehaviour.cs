using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Shimmer.Behaviours
{
    /// <summary>
    /// Makes a placeholder layout pulse (opacity 1 to 0.4 and back) for as long as it is
    /// attached, the "loading" look of the shimmer views.
    /// </summary>
    public class ShimmerBehaviour : Behavior<View>
    {
        private const string AnimationName = "Shimmer";
        private const uint Length = 1200;

        private View attachedView;

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);

            attachedView = bindable;

            var pulse = new Animation
            {
                { 0, 0.5, new Animation(v => bindable.Opacity = v, 1, 0.4) },
                { 0.5, 1, new Animation(v => bindable.Opacity = v, 0.4, 1) }
            };

            pulse.Commit(bindable, AnimationName, length: Length, easing: Easing.SinInOut,
                finished: (v, cancelled) => bindable.Opacity = 1,
                repeat: () => attachedView == bindable);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            attachedView = null;
            bindable.AbortAnimation(AnimationName);

            base.OnDetachingFrom(bindable);
        }
    }
}
