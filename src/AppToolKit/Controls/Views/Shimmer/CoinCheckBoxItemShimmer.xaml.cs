/*
 * Code-behind for a XAML content view, compiled at build time, with no added logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views.Shimmer
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class CoinCheckBoxItemShimmer : ContentView
  {
    public CoinCheckBoxItemShimmer()
    {
      // Builds the child elements declared in the paired XAML file.
      InitializeComponent();
    }
  }
}
