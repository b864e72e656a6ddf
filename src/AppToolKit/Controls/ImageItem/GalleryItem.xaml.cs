/*
 * Handles the tile's taps and keeps its child views in step with the bindable properties. The tap
 * handlers run the bound commands and send any exception to TrackServices instead of letting it
 * escape. OnPropertyChanged lets the base class notify first, then copies values onto the image
 * and switches between gallery and add layouts.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ImageItem
{
    public partial class GalleryItem : Grid
    {
        public GalleryItem()
        {
            InitializeComponent();
        }

        void ImgTapGesture_Tapped(object sender, EventArgs e)
        {
            try
            {
                Command?.Execute(CommandParamater);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(GalleryItem), nameof(ImgTapGesture_Tapped));
            }
        }

        void RemoveImgTapGesture_Tapped(object sender, EventArgs e)
        {
            try
            {
                CloseCommand?.Execute(CloseCommandParamater);
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(GalleryItem), nameof(RemoveImgTapGesture_Tapped));
            }
        }

        void SetImageSource()
        {
            // A gallery tile with no source is hidden, while a non-gallery tile stays visible
            // without an image; for example, IsGalleryImage=false and Source=null gives
            // IsVisible=true.
            IsVisible = !IsGalleryImage || Source != null;
            // Shown only for a non-gallery tile with a non-empty source. The null check comes
            // before IsEmpty so a null Source does not throw.
            removeButton.IsVisible = !IsGalleryImage && Source != null && !Source.IsEmpty;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);

                if (propertyName == SourceProperty.PropertyName)
                {
                    img.Source = Source;
                    SetImageSource();
                }
                else if (propertyName == ImageInputTransparentProperty.PropertyName)
                {
                    img.InputTransparent = ImageInputTransparent;
                }
                else if (propertyName == IsGalleryImageProperty.PropertyName)
                {
                    if (IsGalleryImage)
                    {
                        loader.IsVisible = true;
                        addImageIcon.IsVisible = false;
                        SetImageSource();
                        // Gallery mode collapses the extra row and column to zero size.
                        extraRow.Height = 0;
                        extraColumn.Width = 0;
                        removeButton.IsVisible = false;
                    }
                    else
                    {
                        // Leaving gallery mode forces the tile visible. removeButton is
                        // recalculated only when Source changes.
                        IsVisible = true;
                        loader.IsVisible = false;
                        addImageIcon.IsVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(GalleryItem), nameof(OnPropertyChanged));
            }
        }
    }
}
