/*
 * Drives the search bar on the home page's default tab. An endless loop animates the placeholder
 * by erasing and retyping localized hint texts after a fixed prefix. Focus and text events on the
 * bar forward to commands on the page's view model, and exceptions from those commands are logged
 * through TrackServices rather than thrown. The file also builds the item template for category
 * rows.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels._HomePageViewModels.Widgets_ViewModels.HomePageDetail_ViewModels;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.ClientApp.Views.BasePages._Home_Page.Widgets.HomePageDetail.TabbedPages
{
    public partial class DefaultPage : ContentView
    {
        private async void InitLoop()
        {
            // The placeholder starts on the last hint, so the loop's first pass erases it before
            // typing the first hint.
            string[] hints = { LanguageServices.Instance.Resources["TenthousandProvider"], LanguageServices.Instance.Resources["TowHundredService"] };
            string shownHint = hints.LastOrDefault();
            searchBar.Placeholder = LanguageServices.Instance.Resources["Search_on_Bridario"] + shownHint;

            var prefix = LanguageServices.Instance.Resources["Search_on_Bridario"];
            // This loop never exits. A second call would start another loop writing to the same
            // placeholder.
            while (true)
            {
                foreach (var hint in hints)
                {
                    int hintLength = hint.Length;
                    int shownLength = shownHint.Length;

                    int i;
                    // With shownHint "abc", i goes 3,2,1,0 and shows "abc" (unchanged), "ab", "a",
                    // "". The first tick only waits, so the full text stays up for an extra 100
                    // ms.
                    for (i = shownLength; i >= 0; i--)
                    {
                        if (i < shownHint.Length)
                            searchBar.Placeholder = prefix + shownHint.Remove(i);
                        await Task.Delay(100);
                    }

                    // With hint "xy", i goes 0, 1, 2 and shows "", "x", "xy". The first step
                    // repeats the empty text left by the erase loop, so the bare prefix stays up
                    // for about 200 ms.
                    for (i = 0; i <= hintLength; i++)
                    {
                        searchBar.Placeholder = prefix + hint.Substring(0, i);
                        await Task.Delay(100);
                    }
                    // Remembered so the next erase loop removes exactly the text that is on
                    // screen.
                    shownHint = hint;
                }
                // Extra pause after every hint has been shown and before the cycle restarts.
                await Task.Delay(200);
            }
        }

        private DataTemplate CreateCategoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // The factory runs per item, so each row gets its own layout, its own visual
                // states and its own icon and label.
                var stack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(5),
                    Padding = new Thickness(10, 0)
                };

                var normal = new VisualState { Name = "Normal" };
                var selected = new VisualState { Name = "Selected" };
                // The Selected state sets a transparent background, so selecting a row does not
                // colour it. The group and state names must stay "CommonStates", "Normal" and
                // "Selected" for the state manager to apply them.
                selected.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
                var commonStates = new VisualStateGroup { Name = "CommonStates" };
                commonStates.States.Add(normal);
                commonStates.States.Add(selected);
                var groups = new VisualStateGroupList();
                groups.Add(commonStates);
                VisualStateManager.SetVisualStateGroups(stack, groups);

                var icon = new Image { Aspect = Aspect.AspectFit, HeightRequest = 15 };
                // Paths bind to IconURI and Name on each item's binding context. A wrong path
                // fails silently and leaves that part empty.
                icon.SetBinding(Image.SourceProperty, "IconURI");
                stack.Children.Add(icon);

                var name = new Label { VerticalTextAlignment = TextAlignment.Center };
                name.SetBinding(Label.TextProperty, "Name");
                object style;
                // The SectionTitle style is looked up on this view first, then on the application.
                // If neither has it, the label keeps its default style.
                if (Resources.TryGetValue("SectionTitle", out style)
                    || (Application.Current != null && Application.Current.Resources.TryGetValue("SectionTitle", out style)))
                    name.Style = (Style)style;
                stack.Children.Add(name);

                return stack;
            });
        }

        private async void searchBar_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                // Any focus on the bar navigates to the search page. A thrown exception is logged
                // under the page name and swallowed.
                DefaultPage_ViewModel.GoToSearchPageCommandRef.Execute(null);
            }
            catch (Exception exc)
            { TrackServices.TrackException(exc, nameof(DefaultPage), "searchBar Command"); }
        }

        private async void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Every text change, including clearing the bar, sends the current text to the
                // search command, so a search runs per keystroke.
                DefaultPage_ViewModel.SearchCommandRef.Execute(searchBar.Text);
            }
            catch (Exception exc)
            { TrackServices.TrackException(exc, nameof(DefaultPage), "searchBar_TextChanged"); }
        }
    }
}
