/*
 * Declares the bindable properties of a grid-based image tile: an image source, two command and
 * parameter pairs for tapping the image and its remove control, and two flags. Every property is
 * created with two-way binding. Each CLR property only wraps GetValue and SetValue, so a set from
 * code or from a binding raises the property-change notification that the other partial class of
 * GalleryItem reacts to.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalleryItem : Grid
    {
        /// <summary>
        /// Defaults to null. A null or empty source hides the remove control, and in gallery mode a
        /// null source hides the whole tile.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(
            nameof(Source), typeof(ImageSource), typeof(GalleryItem), null, BindingMode.TwoWay);

        /// <summary>
        /// Typed as Command rather than ICommand, so a bound value must be a Command instance. It
        /// runs with CommandParamater when the image is tapped and is skipped when null.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command), typeof(Command), typeof(GalleryItem), null, BindingMode.TwoWay);

        /// <summary>
        /// Copied onto the inner image's InputTransparent whenever it changes, so taps can pass
        /// through the image.
        /// </summary>
        public static readonly BindableProperty ImageInputTransparentProperty = BindableProperty.Create(
            nameof(ImageInputTransparent), typeof(bool), typeof(GalleryItem), false, BindingMode.TwoWay);

        public static readonly BindableProperty IsGalleryImageProperty = BindableProperty.Create(
            nameof(IsGalleryImage), typeof(bool), typeof(GalleryItem), false, BindingMode.TwoWay);

        public static readonly BindableProperty CommandParamaterProperty = BindableProperty.Create(
            nameof(CommandParamater), typeof(object), typeof(GalleryItem), null, BindingMode.TwoWay);

        /// <summary>
        /// Runs with CloseCommandParamater when the remove control is tapped.
        /// </summary>
        public static readonly BindableProperty CloseCommandProperty = BindableProperty.Create(
            nameof(CloseCommand), typeof(Command), typeof(GalleryItem), null, BindingMode.TwoWay);

        public static readonly BindableProperty CloseCommandParamaterProperty =
            BindableProperty.Create(nameof(CloseCommandParamater), typeof(object), typeof(GalleryItem), null, BindingMode.TwoWay);

        public ImageSource Source
        {
            get => (ImageSource) GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Command Command
        {
            get => (Command) GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public bool ImageInputTransparent
        {
            get => (bool) GetValue(ImageInputTransparentProperty);
            set => SetValue(ImageInputTransparentProperty, value);
        }

        public bool IsGalleryImage
        {
            get => (bool) GetValue(IsGalleryImageProperty);
            set => SetValue(IsGalleryImageProperty, value);
        }

        public object CommandParamater
        {
            get => GetValue(CommandParamaterProperty);
            set => SetValue(CommandParamaterProperty, value);
        }

        public Command CloseCommand
        {
            get => (Command) GetValue(CloseCommandProperty);
            set => SetValue(CloseCommandProperty, value);
        }

        public object CloseCommandParamater
        {
            get => GetValue(CloseCommandParamaterProperty);
            set => SetValue(CloseCommandParamaterProperty, value);
        }
    }
}
