// Stand-in for the Lottie.Forms package (not served here): AnimationView, a view that plays a named
// Lottie animation. Drawing it is the platform renderer's work; here it keeps the animation it names
// and its play state (playing from the start when AutoPlay is set).
using Xamarin.Forms;

namespace Lottie.Forms
{
    public enum AnimationSource
    {
        AssetOrBundle
    }

    public enum RepeatMode
    {
        Restart,
        Reverse
    }

    public class AnimationView : View
    {
        private bool _autoPlay;

        /// <summary>The animation to play: the name of an animation file bundled with the app.</summary>
        public object Animation { get; set; }

        public AnimationSource AnimationSource { get; set; }

        public RepeatMode RepeatMode { get; set; }

        public bool AutoPlay
        {
            get => _autoPlay;
            set
            {
                _autoPlay = value;
                if (value)
                    IsAnimating = true;
            }
        }

        public bool IsAnimating { get; set; }
    }
}
