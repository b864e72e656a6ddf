// Stand-in for the Xamarin.CommunityToolkit package (not served here): Expander, a header that is
// always shown and a Content shown only while IsExpanded; tapping the header toggles IsExpanded.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    [ContentProperty(nameof(Content))]
    public class Expander : StackLayout
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), null,
                propertyChanged: (b, o, n) => ((Expander)b).OnHeaderChanged((View)o, (View)n));

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), null,
                propertyChanged: (b, o, n) => ((Expander)b).Arrange());

        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((Expander)b).Arrange());

        private readonly TapGestureRecognizer _headerTap = new TapGestureRecognizer();

        public Expander()
        {
            Spacing = 0;
            _headerTap.Tapped += (s, e) => IsExpanded = !IsExpanded;
        }

        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        private void OnHeaderChanged(View oldHeader, View newHeader)
        {
            oldHeader?.GestureRecognizers.Remove(_headerTap);
            newHeader?.GestureRecognizers.Add(_headerTap);
            Arrange();
        }

        /// <summary>
        /// Children are rebuilt at once, header first, so the content appears or vanishes with no
        /// animation. The toolkit's Expander instead animates the change over its animation length,
        /// and it can put the content on other sides of the header through Direction.
        /// </summary>
        private void Arrange()
        {
            Children.Clear();
            if (Header != null)
                Children.Add(Header);
            if (Content != null && IsExpanded)
                Children.Add(Content);
        }
    }
}
