// Stand-in for the LeoJHarris.FormsPlugin.Abstractions package (not served here): EnhancedEntry,
// an Entry whose return key moves focus to NextEntry and runs KeyBoardAction, and whose
// ReturnKeyType sets the keyboard's return key; and GoToNextEntryOnLengthBehaviour, which moves focus on once an entry holds
// CharacterLength characters.
using System;
using Xamarin.Forms;

namespace LeoJHarris.FormsPlugin.Abstractions
{
    public enum ReturnKeyTypes
    {
        Default,
        Done,
        Go,
        Next,
        Search
    }

    public class EnhancedEntry : Entry
    {
        public static readonly BindableProperty NextEntryProperty =
            BindableProperty.Create(nameof(NextEntry), typeof(View), typeof(EnhancedEntry), null);

        public static readonly BindableProperty ReturnKeyTypeProperty =
            BindableProperty.Create(nameof(ReturnKeyType), typeof(ReturnKeyTypes), typeof(EnhancedEntry), ReturnKeyTypes.Default,
                propertyChanged: (b, o, n) => ((EnhancedEntry)b).ReturnType = ToReturnType((ReturnKeyTypes)n));

        public EnhancedEntry()
        {
            Completed += (s, e) =>
            {
                NextEntry?.Focus();
                KeyBoardAction?.Execute(null);
            };
        }

        public Command KeyBoardAction { get; set; }

        public View NextEntry
        {
            get => (View)GetValue(NextEntryProperty);
            set => SetValue(NextEntryProperty, value);
        }

        public ReturnKeyTypes ReturnKeyType
        {
            get => (ReturnKeyTypes)GetValue(ReturnKeyTypeProperty);
            set => SetValue(ReturnKeyTypeProperty, value);
        }

        private static ReturnType ToReturnType(ReturnKeyTypes type)
        {
            switch (type)
            {
                case ReturnKeyTypes.Done:
                    return ReturnType.Done;
                case ReturnKeyTypes.Go:
                    return ReturnType.Go;
                case ReturnKeyTypes.Next:
                    return ReturnType.Next;
                case ReturnKeyTypes.Search:
                    return ReturnType.Search;
                default:
                    return ReturnType.Default;
            }
        }
    }
}

namespace LeoJHarris.FormsPlugin.Abstractions.Helpers
{
    public class GoToNextEntryOnLengthBehaviour : Behavior<Entry>
    {
        private readonly Entry _nextEntry;

        public GoToNextEntryOnLengthBehaviour(Entry nextEntry)
        {
            _nextEntry = nextEntry ?? throw new ArgumentNullException(nameof(nextEntry));
        }

        public int CharacterLength { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue != null && e.NewTextValue.Length >= CharacterLength)
                _nextEntry.Focus();
        }
    }
}
