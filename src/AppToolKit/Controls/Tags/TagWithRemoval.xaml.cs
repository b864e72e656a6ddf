/*
 * Passes Text and Icon straight to the label and image defined in XAML, and runs RemoveCommand
 * when the cross is tapped.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Tags
{
    /// <summary>
    /// Tag (icon and text, like SimpleTag) with a cross that runs RemoveCommand.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TagWithRemoval : Frame
    {
        private string icon;

        public TagWithRemoval()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => tagText.Text;
            set => tagText.Text = value;
        }

        public string Icon
        {
            get => icon;
            set
            {
                // The string is kept in a field so the getter returns what was set, since the
                // image holds it only as a converted ImageSource.
                icon = value;
                tagIcon.Source = value;
            }
        }

        public Command RemoveCommand { get; set; }

        private void Remove_Tapped(object sender, EventArgs e)
        {
            // Nothing runs when no command is set or when the command refuses a null parameter.
            if (RemoveCommand != null && RemoveCommand.CanExecute(null))
                RemoveCommand.Execute(null);
        }
    }
}
