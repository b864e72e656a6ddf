/*
 * A plain data holder for a swipe view: an index plus the previous, current and next content
 * views. The constructor sets all four, and public setters let them be replaced afterwards.
 */
namespace Bridario.MobileApp.Client.ClientApp.Models
{
    public class SwipeViewItem
    {
        public SwipeViewItem(int index, Xamarin.Forms.ContentView previousView, Xamarin.Forms.ContentView currentView, Xamarin.Forms.ContentView nextView)
        {
            Index = index;
            PreviousView = previousView;
            CurrentView = currentView;
            NextView = nextView;
        }

        public int Index { get; set; }

        public Xamarin.Forms.ContentView PreviousView { get; set; }

        public Xamarin.Forms.ContentView CurrentView { get; set; }

        public Xamarin.Forms.ContentView NextView { get; set; }
    }
}
