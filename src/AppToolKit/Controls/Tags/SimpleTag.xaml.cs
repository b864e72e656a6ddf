/*
 * A Frame-based tag control that exposes Text, Icon, Command and CommandParameter as bindable
 * properties and mirrors each change into child elements named in its XAML: the label, the image
 * and a tap recognizer. OnPropertyChanged does the copying one property at a time. Tag_Tapped runs
 * the bound Command with its parameter. Errors raised while copying are reported through
 * TrackServices and are not rethrown.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Tags
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleTag : Frame
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(SimpleTag), null);

        public static readonly BindableProperty IconProperty =
            BindableProperty.Create("Icon", typeof(string), typeof(SimpleTag), null);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create("Command", typeof(Command), typeof(SimpleTag), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create("CommandParameter", typeof(object), typeof(SimpleTag), null);

        public SimpleTag()
        {
            // This creates tagText, tagIcon and tapRecognizer. A property change that arrives
            // before this call finds them null and ends in the catch block.
            InitializeComponent();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public Command Command
        {
            get { return (Command)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }



        private void Tag_Tapped(object sender, EventArgs e)
        {
            // If no Command is bound, a tap does nothing.
            if (Command != null)
                Command.Execute(CommandParameter);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                // The base call runs first, so the binding notification is still raised even if
                // the copy below throws.
                base.OnPropertyChanged(propertyName);

                if (propertyName == TextProperty.PropertyName)
                {
                    tagText.Text = Text;
                }
                else if (propertyName == IconProperty.PropertyName)
                {
                    // The string converts implicitly to an ImageSource.
                    tagIcon.Source = Icon;
                }
                else if (propertyName == CommandProperty.PropertyName)
                {
                    tapRecognizer.Command = Command;
                }
                else if (propertyName == CommandParameterProperty.PropertyName)
                {
                    tapRecognizer.CommandParameter = CommandParameter;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the affected child keeps its previous
                // value.
                TrackServices.TrackException(ex, nameof(SimpleTag), nameof(OnPropertyChanged));
            }
        }


    }
}
