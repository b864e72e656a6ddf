/*
 * A loading overlay driven by the bindable IsRunning property. Setting it true makes the overlay's
 * page catch touches and fades the container in over 300 ms. Setting it false waits 200 ms, then,
 * if IsRunning is still false, lets touches pass through and fades out. Exceptions are reported to
 * TrackServices and leave the page catching input.
 */
using System;
using System.Threading.Tasks;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Bridario.MobileApp.Client.AppToolKit.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScreenLoader : ContentView
    {
        public ScreenLoader()
        {
            InitializeComponent();
            // The overlay starts out letting touches through, so while it is hidden it does not
            // catch taps meant for the screen beneath.
            this.page.InputTransparent = true;
        }

        public bool IsRunning
        {
            set { SetValue(IsRunningProperty, value); }
            get { return (bool)GetValue(IsRunningProperty); }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);
                // Only changes to IsRunning start a fade; every other property notification just
                // goes through the base call.
                if (propertyName == IsRunningProperty.PropertyName)
                {
                    if (IsRunning)
                    {
                        StartRunningAsync();
                    }
                    else
                    {
                        EndRunningAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                this.page.InputTransparent = false;
                TrackServices.TrackException(ex, nameof(ScreenLoader), nameof(StartRunningAsync));
            }
        }

        public async void StartRunningAsync()
        {
            // The fade and the InputTransparent change are UI work, so they are queued onto the
            // main thread.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    this.page.InputTransparent = false;
                    await this.container.FadeTo(1, 300);
                }
                catch (Exception ex)
                {
                    this.page.InputTransparent = false;
                    TrackServices.TrackException(ex, nameof(ScreenLoader), nameof(StartRunningAsync));
                }
            });
        }

        public async void EndRunningAsync()
        {
            try
            {
                // The delay and the recheck stop a quick false-then-true toggle from flickering:
                // if IsRunning is true again at 100 ms, this returns and the overlay stays shown.
                await Task.Delay(200);
                if (IsRunning)
                {
                    return;
                }
                // Input is released before the 300 ms fade-out, so taps reach the screen beneath
                // while the overlay is still fading.
                this.page.InputTransparent = true;
                await this.container.FadeTo(0, 300);
            }
            catch (Exception ex)
            {
                this.page.InputTransparent = false;
                TrackServices.TrackException(ex, nameof(ScreenLoader), nameof(EndRunningAsync));
            }
        }

        public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(propertyName: "IsRunning", returnType: typeof(bool), declaringType: typeof(ScreenLoader), defaultValue: false);
    }
}
