/*
 * Ties the visibility of a XAML-defined placeholder to IsRunning.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Shimmer
{
    /// <summary>
    /// Placeholder message bubbles shown while a chat room's messages load (IsRunning).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatMessagesShimmer : ContentView
    {
        /// <summary>
        /// The callback runs only when the value changes, so IsVisible keeps its current value
        /// until IsRunning is first set to true; after that, true shows the view and false hides
        /// it.
        /// </summary>
        public static readonly BindableProperty IsRunningProperty =
            BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(ChatMessagesShimmer), false,
                propertyChanged: (b, o, n) => ((ChatMessagesShimmer)b).IsVisible = (bool)n);

        public ChatMessagesShimmer()
        {
            InitializeComponent();
        }

        public bool IsRunning
        {
            get => (bool)GetValue(IsRunningProperty);
            set => SetValue(IsRunningProperty, value);
        }
    }
}
