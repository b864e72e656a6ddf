/*
 * Holds one pick option's index, icon string, title and PickType, all set by the single
 * constructor; every property can still be changed afterwards, since each has a public setter.
 */
using Bridario.MobileApp.Client.AppToolKit.Enums;

namespace Bridario.MobileApp.Client.AppToolKit.Models
{
    public class PickImageItem
    {
        public PickImageItem(int index, string icon, string title, PickType pickType)
        {
            Index = index;
            Icon = icon;
            Title = title;
            PickType = pickType;
        }

        public int Index { get; set; }
        public string Icon { get; set; }
        public string Title { get; set; }
        public PickType PickType { get; set; }
    }
}
