// Stand-in for the custom switch control library (not served here): a toggle whose knob is
// dragged; IsToggled follows taps, and each drag step raises SwitchPanUpdate with how far the
// knob has moved.
using System;
using Switch.Events;
using Xamarin.Forms;

namespace Switch
{
    public class CustomSwitch : ContentView
    {
        public static readonly BindableProperty IsToggledProperty =
            BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(CustomSwitch), false, BindingMode.TwoWay);

        public event EventHandler<SwitchPanUpdatedEventArgs> SwitchPanUpdate;

        public CustomSwitch()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => IsToggled = !IsToggled;
            GestureRecognizers.Add(tap);
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += (s, e) =>
                SwitchPanUpdate?.Invoke(this, new SwitchPanUpdatedEventArgs { TranslateX = e.TotalX, XRef = IsToggled ? Width : 0 });
            GestureRecognizers.Add(pan);
        }

        public bool IsToggled
        {
            get => (bool)GetValue(IsToggledProperty);
            set => SetValue(IsToggledProperty, value);
        }
    }
}
