using System.Collections.Generic;
using System.Linq;
using Host.Forms;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.Tests
{
    /// <summary>What the job tests look at on the screen.</summary>
    public static class Ui
    {
        /// <summary>An element and everything below it.</summary>
        public static IEnumerable<Element> Tree(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(Tree));

        /// <summary>The page on top of the app's navigation stack.</summary>
        public static Page Top => FormsPlatform.Invoke(() => Application.Current.MainPage.Navigation.NavigationStack.Last());
    }
}
