/*
 * A XAML content view whose button click invokes an optional callback passed to its constructor.
 */
namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    using System;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpCompleteView : ContentView
    {
        /// <summary>
        /// Stays null when built with the parameterless constructor, so a button click then does
        /// nothing.
        /// </summary>
        private Action EndAction { get; set; }

        public SignUpCompleteView()
        {
            InitializeComponent();
        }

        public SignUpCompleteView(Action endAction)
        {
            EndAction = endAction;
            InitializeComponent();
        }

        private void SimpleButton_Clicked(object sender, EventArgs e)
        {
            if (EndAction != null)
            {
                // The callback runs once per click.
                EndAction();
            }
        }
    }
}
