/*
 * A Grid-based gallery cell that takes its image as a string path and shows it in the inner img
 * element. A tap becomes a command call that carries the same string. Setting Source drives the
 * display through OnPropertyChanged, and the tap handler reads Source back as the command
 * parameter, so both paths use the one bindable value. Errors in either path are logged through
 * TrackServices instead of being thrown.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProviderGalleryItem : Grid
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(
        "Source",
        typeof(string),
        typeof(GalleryItem),
        default(string),
        BindingMode.OneWay);
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
        "Command",
        typeof(Command),
        typeof(GalleryItem),
        default(Command),
        BindingMode.OneWay);
        public Command Command
        {
            get { return (Command)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public ProviderGalleryItem()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);

                // A null Source is ignored, so the previous image and the loader's state stay as
                // they were.
                if (propertyName == SourceProperty.PropertyName && Source != null)
                {
                    loader.IsVisible = true;
                    // The string is converted implicitly to an ImageSource when it is assigned.
                    img.Source = Source;
                }              
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "GalleryItem", "OnPropertyChanged");
            }
        }
        
        private void ImgTapGesture_Tapped(object sender, EventArgs e)
        {
            try
            {
                // If no Command is bound, a tap does nothing.
                if(Command != null) Command.Execute(Source);
            }
            catch(Exception ex)
            {
                TrackServices.TrackException(ex, "GalleryItem", "ImgTapGesture_Tapped");
            }
        }
    }
}
