/*
 * Pairs an image source with an integer position; the parameterless constructor leaves Position at
 * 0 and Image null until they are set.
 */
using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Models
{
    public class ImageItem
    {
        public ImageItem() { }

        public ImageItem(int position, ImageSource image)
        {
            Position = position;
            Image = image;
        }

        public int Position { get; set; }

        public ImageSource Image { get; set; }
    }
}
