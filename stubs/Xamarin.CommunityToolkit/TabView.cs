// Stand-in for the Xamarin.CommunityToolkit package (not served here): TabView and TabViewItem. The
// tab view lays out a strip of headers (the items themselves, showing their Text) and, under it,
// the selected item's Content; tapping a header selects its item, and items added at runtime
// appear in the strip. A disabled item cannot be selected.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum TabStripPlacement
    {
        Top,
        Bottom
    }

    public enum TabIndicatorPlacement
    {
        Top,
        Center,
        Bottom
    }

    [ContentProperty(nameof(TabItems))]
    public class TabView : ContentView
    {
        public static readonly BindableProperty TabStripBackgroundColorProperty =
            BindableProperty.Create(nameof(TabStripBackgroundColor), typeof(Color), typeof(TabView), Color.Default,
                propertyChanged: (b, o, n) => ((TabView)b)._strip.BackgroundColor = (Color)n);

        public static readonly BindableProperty TabIndicatorColorProperty =
            BindableProperty.Create(nameof(TabIndicatorColor), typeof(Color), typeof(TabView), Color.Default,
                propertyChanged: (b, o, n) => ((TabView)b)._indicatorBar.Color = (Color)n);

        public static readonly BindableProperty TabContentBackgroundColorProperty =
            BindableProperty.Create(nameof(TabContentBackgroundColor), typeof(Color), typeof(TabView), Color.Default,
                propertyChanged: (b, o, n) => ((TabView)b)._contentArea.BackgroundColor = (Color)n);

        private readonly Grid _layout = new Grid { RowSpacing = 0 };
        private readonly Grid _strip = new Grid { ColumnSpacing = 0 };
        private readonly ContentView _contentArea = new ContentView();
        private readonly BoxView _indicatorBar = new BoxView { HeightRequest = 2 };
        private TabStripPlacement _tabStripPlacement;
        private TabIndicatorPlacement _tabIndicatorPlacement = TabIndicatorPlacement.Bottom;
        private View _tabStripBackgroundView;
        private View _tabIndicatorView;
        private double _tabIndicatorHeight = -1;
        private double _tabIndicatorWidth = -1;
        private TabViewItem _selectedItem;

        public TabView()
        {
            TabItems.CollectionChanged += OnTabItemsChanged;
            _layout.RowDefinitions.Add(new RowDefinition { Height = 48 });
            _layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            _layout.Children.Add(_strip);
            _layout.Children.Add(_contentArea);
            PlaceStrip();
            Content = _layout;
        }

        public ObservableCollection<TabViewItem> TabItems { get; } = new ObservableCollection<TabViewItem>();

        public Color TabStripBackgroundColor
        {
            get => (Color)GetValue(TabStripBackgroundColorProperty);
            set => SetValue(TabStripBackgroundColorProperty, value);
        }

        public Color TabIndicatorColor
        {
            get => (Color)GetValue(TabIndicatorColorProperty);
            set => SetValue(TabIndicatorColorProperty, value);
        }

        public Color TabContentBackgroundColor
        {
            get => (Color)GetValue(TabContentBackgroundColorProperty);
            set => SetValue(TabContentBackgroundColorProperty, value);
        }

        public TabStripPlacement TabStripPlacement
        {
            get => _tabStripPlacement;
            set
            {
                _tabStripPlacement = value;
                PlaceStrip();
            }
        }

        public double TabStripHeight
        {
            get => _layout.RowDefinitions[TabStripPlacement == TabStripPlacement.Top ? 0 : 1].Height.Value;
            set
            {
                _layout.RowDefinitions[TabStripPlacement == TabStripPlacement.Top ? 0 : 1].Height = value;
            }
        }

        public TabIndicatorPlacement TabIndicatorPlacement
        {
            get => _tabIndicatorPlacement;
            set
            {
                _tabIndicatorPlacement = value;
                PlaceIndicator();
            }
        }

        public double TabIndicatorHeight
        {
            get => _tabIndicatorHeight;
            set
            {
                _tabIndicatorHeight = value;
                PlaceIndicator();
            }
        }

        public double TabIndicatorWidth
        {
            get => _tabIndicatorWidth;
            set
            {
                _tabIndicatorWidth = value;
                PlaceIndicator();
            }
        }

        /// <summary>
        /// IsSwipeEnabled is stored but read nowhere in this stub, so swiping across the content
        /// never changes the selected tab. In the toolkit's TabView, swiping is on by default and
        /// moves to the next or previous tab.
        /// </summary>
        public bool IsSwipeEnabled { get; set; } = true;

        /// <summary>A view drawn behind the headers, across the whole strip.</summary>
        public View TabStripBackgroundView
        {
            get => _tabStripBackgroundView;
            set
            {
                if (_tabStripBackgroundView != null)
                    _strip.Children.Remove(_tabStripBackgroundView);
                _tabStripBackgroundView = value;
                if (value != null)
                {
                    _strip.Children.Insert(0, value);
                    Grid.SetColumnSpan(value, System.Math.Max(1, TabItems.Count));
                }
            }
        }

        /// <summary>The view that marks the selected header; a bar of TabIndicatorColor when none is given.</summary>
        public View TabIndicatorView
        {
            get => _tabIndicatorView;
            set
            {
                _tabIndicatorView = value;
                PlaceIndicator();
            }
        }

        /// <summary>
        /// This stub selects items only through header taps and the first enabled item. It has no
        /// SelectedIndex and raises no selection event, unlike the toolkit's TabView, which exposes
        /// a bindable SelectedIndex and raises SelectionChanged when the tab changes.
        /// </summary>
        internal void Select(TabViewItem item)
        {
            if (item == null || !item.IsEnabled || item == _selectedItem || !TabItems.Contains(item))
                return;

            if (_selectedItem != null)
                _selectedItem.IsSelected = false;
            _selectedItem = item;
            item.IsSelected = true;
            _contentArea.Content = item.Content;
            PlaceIndicator();
        }

        internal void OnItemContentChanged(TabViewItem item)
        {
            if (item == _selectedItem)
                _contentArea.Content = item.Content;
        }

        private void OnTabItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (TabViewItem item in e.OldItems)
                {
                    _strip.Children.Remove(item);
                    item.TabView = null;
                    if (item == _selectedItem)
                    {
                        item.IsSelected = false;
                        _selectedItem = null;
                        _contentArea.Content = null;
                    }
                }
            }

            _strip.ColumnDefinitions.Clear();
            for (var i = 0; i < TabItems.Count; i++)
            {
                var item = TabItems[i];
                _strip.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                item.TabView = this;
                if (!_strip.Children.Contains(item))
                    _strip.Children.Add(item);
                Grid.SetColumn(item, i);
            }
            if (_tabStripBackgroundView != null)
                Grid.SetColumnSpan(_tabStripBackgroundView, System.Math.Max(1, TabItems.Count));

            if (_selectedItem == null)
                Select(TabItems.FirstOrDefault(i => i.IsEnabled));
            else
                PlaceIndicator();
        }

        private void PlaceStrip()
        {
            var top = TabStripPlacement == TabStripPlacement.Top;
            var stripHeight = _layout.RowDefinitions.Max(r => r.Height.IsAbsolute ? r.Height.Value : 0);
            _layout.RowDefinitions[top ? 0 : 1].Height = stripHeight;
            _layout.RowDefinitions[top ? 1 : 0].Height = GridLength.Star;
            Grid.SetRow(_strip, top ? 0 : 1);
            Grid.SetRow(_contentArea, top ? 1 : 0);
        }

        private void PlaceIndicator()
        {
            var indicator = _tabIndicatorView ?? _indicatorBar;
            if (_tabIndicatorView != null)
                _strip.Children.Remove(_indicatorBar);

            if (_selectedItem == null)
            {
                _strip.Children.Remove(indicator);
                return;
            }

            switch (TabIndicatorPlacement)
            {
                case TabIndicatorPlacement.Top:
                    indicator.VerticalOptions = LayoutOptions.Start;
                    break;
                case TabIndicatorPlacement.Center:
                    indicator.VerticalOptions = LayoutOptions.Center;
                    break;
                default:
                    indicator.VerticalOptions = LayoutOptions.End;
                    break;
            }
            if (TabIndicatorHeight >= 0)
                indicator.HeightRequest = TabIndicatorHeight;
            if (TabIndicatorWidth >= 0)
            {
                indicator.WidthRequest = TabIndicatorWidth;
                indicator.HorizontalOptions = LayoutOptions.Center;
            }

            Grid.SetColumn(indicator, TabItems.IndexOf(_selectedItem));
            if (!_strip.Children.Contains(indicator))
            {
                // The indicator goes behind the headers but above the strip background.
                var index = _tabStripBackgroundView != null && _strip.Children.Contains(_tabStripBackgroundView) ? 1 : 0;
                _strip.Children.Insert(index, indicator);
            }
        }
    }

    /// <summary>One tab: it is the tab's header in the strip, and holds the Content shown when it is selected.</summary>
    [ContentProperty(nameof(Content))]
    public class TabViewItem : TemplatedView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(TabViewItem), null,
                propertyChanged: (b, o, n) => ((TabViewItem)b)._header.Text = (string)n);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TabViewItem), Color.Default,
                propertyChanged: (b, o, n) => ((TabViewItem)b).UpdateHeaderColor());

        public static readonly BindableProperty TextColorSelectedProperty =
            BindableProperty.Create(nameof(TextColorSelected), typeof(Color), typeof(TabViewItem), Color.Default,
                propertyChanged: (b, o, n) => ((TabViewItem)b).UpdateHeaderColor());

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(TabViewItem), null,
                propertyChanged: (b, o, n) => ((TabViewItem)b).TabView?.OnItemContentChanged((TabViewItem)b));

        private readonly Label _header = new Label
        {
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center
        };
        private bool _isSelected;

        public TabViewItem()
        {
            // The header here is only a centered label showing Text in TextColor or
            // TextColorSelected. The toolkit's TabViewItem can also show an icon, a selected icon
            // and a badge, and it takes font settings, none of which this stub draws.
            ControlTemplate = new ControlTemplate(() => _header);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => TabView?.Select(this);
            GestureRecognizers.Add(tap);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public Color TextColorSelected
        {
            get => (Color)GetValue(TextColorSelectedProperty);
            set => SetValue(TextColorSelectedProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            internal set
            {
                _isSelected = value;
                UpdateHeaderColor();
                OnPropertyChanged();
            }
        }

        internal TabView TabView { get; set; }

        private void UpdateHeaderColor()
        {
            _header.TextColor = IsSelected && TextColorSelected != Color.Default ? TextColorSelected : TextColor;
        }
    }
}
