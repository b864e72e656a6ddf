using Xamarin.Forms;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Editors
{
    /// <summary>
    /// Editor with a return key type (an Editor has none): with "Done" the return key ends the
    /// editing instead of adding a line; the platform's renderer shows ReturnKeyType on the
    /// keyboard.
    /// </summary>
    public class CustomEditor : Editor
    {
        public static readonly BindableProperty ReturnKeyTypeProperty =
            BindableProperty.Create(nameof(ReturnKeyType), typeof(ReturnType), typeof(CustomEditor), ReturnType.Default);

        public CustomEditor()
        {
            TextChanged += CustomEditor_TextChanged;
        }

        public ReturnType ReturnKeyType
        {
            get => (ReturnType)GetValue(ReturnKeyTypeProperty);
            set => SetValue(ReturnKeyTypeProperty, value);
        }

        private void CustomEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The Done key arrives as a new line typed at the end: it is taken out again and the
            // editor loses focus, which completes the editing.
            if (ReturnKeyType == ReturnType.Done && e.NewTextValue != null && e.NewTextValue.EndsWith("\n")
                && (e.OldTextValue == null || e.NewTextValue.Length > e.OldTextValue.Length))
            {
                Text = e.NewTextValue.TrimEnd('\n');
                Unfocus();
            }
        }
    }
}
