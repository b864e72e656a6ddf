/*
 * Turns each item of a collection into a child view of this stack and keeps the children in step
 * with it. Setting ItemsSource hooks its change event and rebuilds all children. Later adds and
 * removes are applied in place on the UI thread; any other change, or an out-of-range index, falls
 * back to a full rebuild. Template, selector and row-colour changes also rebuild, and each path
 * ends by recolouring rows when alternate colours are on.
 */
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.RepeaterView
{
    /// <summary>
    /// A StackLayout that shows one child per item of ItemsSource, built from ItemTemplateSelector
    /// (or ItemTemplate when no selector is set), and follows the changes of an
    /// INotifyCollectionChanged source.
    /// </summary>
    public class RepeaterView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeaterView), null,
                propertyChanged: (b, o, n) => ((RepeaterView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeaterView), null,
                propertyChanged: (b, o, n) => ((RepeaterView)b).Rebuild());

        public static readonly BindableProperty ItemTemplateSelectorProperty =
            BindableProperty.Create(nameof(ItemTemplateSelector), typeof(DataTemplateSelector), typeof(RepeaterView), null,
                propertyChanged: (b, o, n) => ((RepeaterView)b).Rebuild());

        /// <summary>
        /// When true, every second row gets the BackgroundColor resource as background.
        /// </summary>
        public static readonly BindableProperty IsAlternateRowColorEnabledProperty =
            BindableProperty.Create(nameof(IsAlternateRowColorEnabled), typeof(bool), typeof(RepeaterView), false,
                propertyChanged: (b, o, n) => ((RepeaterView)b).Rebuild());

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public DataTemplateSelector ItemTemplateSelector
        {
            get => (DataTemplateSelector)GetValue(ItemTemplateSelectorProperty);
            set => SetValue(ItemTemplateSelectorProperty, value);
        }

        public bool IsAlternateRowColorEnabled
        {
            get => (bool)GetValue(IsAlternateRowColorEnabledProperty);
            set => SetValue(IsAlternateRowColorEnabledProperty, value);
        }

        /// <summary>
        /// Moves the change subscription from the old source to the new one, so edits to a replaced
        /// collection no longer touch this view; a plain IEnumerable is shown once, without live
        /// updates.
        /// </summary>
        private void OnItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= ItemsSource_CollectionChanged;

            if (newSource is INotifyCollectionChanged newObservable)
                newObservable.CollectionChanged += ItemsSource_CollectionChanged;

            Rebuild();
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A collection can raise its event off the UI thread, and Children may only change on
            // the main thread, so the change is posted there when needed.
            if (Device.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(() => ApplyChange(e));
            else
                ApplyChange(e);
        }

        private void ApplyChange(NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // An insert is applied in place only when its index lies between 0 and the current
                // child count; adding two items at index 3 inserts views at 3 and 4 and pushes
                // later rows down.
                case NotifyCollectionChangedAction.Add when e.NewStartingIndex >= 0 && e.NewStartingIndex <= Children.Count:
                    for (int i = 0; i < e.NewItems.Count; i++)
                        Children.Insert(e.NewStartingIndex + i, CreateView(e.NewItems[i]));
                    break;

                // Each removal shifts the next child into the same slot, so removing two items
                // from index 3 calls RemoveAt(3) twice and drops the old children 3 and 4.
                case NotifyCollectionChangedAction.Remove when e.OldStartingIndex >= 0 && e.OldStartingIndex + e.OldItems.Count <= Children.Count:
                    for (int i = 0; i < e.OldItems.Count; i++)
                        Children.RemoveAt(e.OldStartingIndex);
                    break;

                // Replace, Move, Reset and out-of-range indexes rebuild every child; the return
                // skips recolouring because Rebuild already does it.
                default:
                    Rebuild();
                    return;
            }

            // An insert or removal shifts the rows after it, so their odd or even parity has to be
            // recomputed.
            if (IsAlternateRowColorEnabled)
                ColorRows();
        }

        private void Rebuild()
        {
            Children.Clear();

            if (ItemsSource == null)
                return;

            foreach (var item in ItemsSource)
                Children.Add(CreateView(item));

            if (IsAlternateRowColorEnabled)
                ColorRows();
        }

        private View CreateView(object item)
        {
            // A selector takes precedence over ItemTemplate; with neither, the item shows as a
            // Label of its ToString text, which is empty for a null item.
            var template = ItemTemplateSelector != null ? ItemTemplateSelector.SelectTemplate(item, this) : ItemTemplate;

            if (template == null)
                return new Label { Text = item?.ToString() };

            var content = template.CreateContent();
            // A ViewCell template is unwrapped to its View; any other content must itself be a
            // View. The item becomes the binding context of the created view.
            var view = content is ViewCell cell ? cell.View : (View)content;

            view.BindingContext = item;

            return view;
        }

        private void ColorRows()
        {
            for (int i = 0; i < Children.Count; i++)
            {
                // Odd positions (the second row, the fourth row) take the themed BackgroundColor
                // resource. Even ones are set back to Transparent, so a row that moved to an even
                // position loses the alternate colour.
                if (i % 2 == 1)
                    Children[i].SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
                else
                    Children[i].BackgroundColor = Color.Transparent;
            }
        }
    }
}
