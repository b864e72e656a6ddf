/*
 * Animates the progress element's width over one second, filling it from zero to this view's width
 * or shrinking it back to zero.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthStepAnimationLineView : ContentView
    {
        public AuthStepAnimationLineView()
        {
            InitializeComponent();
        }
        public void ProgressToEnd()
        {
            // Cubic easing out starts the fill fast and slows it near full width.
            var animation = new Animation((v) => progress.WidthRequest = v, 0, Width, Easing.CubicOut);
            animation.Commit(this, "ProgressToEnd", length: 1000);
        }

        public void ProgressToStart()
        {
            // Cubic easing in starts the shrink slowly and speeds up toward zero.
            var animation = new Animation((v) => progress.WidthRequest = v, Width, 0, Easing.CubicIn);
            animation.Commit(this, "ProgressToStart", length: 1000);
        }


    }
}
