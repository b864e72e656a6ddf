/*
 * Holds a status bar color as a string and a dark-theme flag; the empty constructor leaves them
 * null and false.
 */
namespace Bridario.MobileApp.Client.AppToolKit.Models
{
    public class StatusBarItem
    {
        public StatusBarItem() { }

        public StatusBarItem(string statusBarColor, bool isDarkTheme)
        {
            StatusBarColor = statusBarColor;
            IsDarkTheme = isDarkTheme;
        }

        public string StatusBarColor { get; set; }
        public bool IsDarkTheme { get; set; }
    }
}
