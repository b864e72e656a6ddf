using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Editors
{
    /// <summary>
    /// Editor of the chat room's message box; it only adds its own type, which the platform's
    /// renderer uses to draw the box without the native underline and padding.
    /// </summary>
    public class ChatEditor : Editor
    {
    }
}
