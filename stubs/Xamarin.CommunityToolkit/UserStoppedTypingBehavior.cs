// Stand-in for the Xamarin.CommunityToolkit package (not served here): UserStoppedTypingBehavior.
// Once the text of the attached input has stopped changing for a second, it runs Command with
// CommandParameter (or else the text) and, if asked, unfocuses the input. Its BindingContext
// follows the attached view, so bindings resolve against the page's view model.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors
{
    public class UserStoppedTypingBehavior : Behavior<InputView>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(UserStoppedTypingBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(UserStoppedTypingBehavior));

        public static readonly BindableProperty ShouldDismissKeyboardAutomaticallyProperty =
            BindableProperty.Create(nameof(ShouldDismissKeyboardAutomatically), typeof(bool), typeof(UserStoppedTypingBehavior), false);

        /// <summary>
        /// The wait is fixed at one second, and every change counts however short the text is. The
        /// toolkit's behavior makes the wait settable through StoppedTypingTimeThreshold, whose
        /// default is also one second. It can also skip the command until the text reaches
        /// MinimumLengthThreshold characters.
        /// </summary>
        private static readonly TimeSpan StoppedTypingTime = TimeSpan.FromMilliseconds(1000);

        private CancellationTokenSource _typing;

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public bool ShouldDismissKeyboardAutomatically
        {
            get => (bool)GetValue(ShouldDismissKeyboardAutomaticallyProperty);
            set => SetValue(ShouldDismissKeyboardAutomaticallyProperty, value);
        }

        protected override void OnAttachedTo(InputView view)
        {
            base.OnAttachedTo(view);
            BindingContext = view.BindingContext;
            view.BindingContextChanged += OnViewBindingContextChanged;
            view.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(InputView view)
        {
            view.TextChanged -= OnTextChanged;
            view.BindingContextChanged -= OnViewBindingContextChanged;
            _typing?.Cancel();
            BindingContext = null;
            base.OnDetachingFrom(view);
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e)
            => BindingContext = ((BindableObject)sender).BindingContext;

        private async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            _typing?.Cancel();
            var typing = _typing = new CancellationTokenSource();
            try
            {
                await Task.Delay(StoppedTypingTime, typing.Token);
            }
            catch (TaskCanceledException)
            {
                return;
            }

            var view = (InputView)sender;
            if (ShouldDismissKeyboardAutomatically)
                view.Unfocus();

            var parameter = CommandParameter ?? view.Text;
            if (Command?.CanExecute(parameter) == true)
                Command.Execute(parameter);
        }
    }
}
