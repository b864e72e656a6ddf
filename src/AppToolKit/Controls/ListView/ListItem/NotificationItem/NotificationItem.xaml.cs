/*
 * Fills a notification row when NotifItem is set: the icon, the title and description in the
 * current language with a fallback to the default text, the local creation time and an unread dot.
 * A tap marks the bound notification as read, hides the dot at once and then runs Command with the
 * notification.
 */
using System;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.AggregateModels.ActivityAggregateModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.NotificationItem
{
    /// <summary>
    /// Row of the notification list, in the current language. A tap runs Command with the
    /// notification (the page's command takes an Activity).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationItem : ContentView
    {
        public static readonly BindableProperty NotifItemProperty =
            BindableProperty.Create(nameof(NotifItem), typeof(Activity), typeof(NotificationItem), null);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(Command), typeof(NotificationItem), null);

        public NotificationItem()
        {
            InitializeComponent();
        }

        public Activity NotifItem
        {
            get => (Activity)GetValue(NotifItemProperty);
            set => SetValue(NotifItemProperty, value);
        }

        public Command Command
        {
            get => (Command)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);

                if (propertyName == NotifItemProperty.PropertyName)
                {
                    InitNotification();
                }
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, nameof(NotificationItem), nameof(OnPropertyChanged));
            }
        }

        private void InitNotification()
        {
            if (NotifItem == null)
                return;

            // A null NotifItem leaves the row as it was.
            iconImage.Source = NotifItem.IconURI;

            // Same language choice as the other items: "tn" gets the Arabic text, "fr" the French
            // one; a missing translation falls back to the default text.
            var lang = LanguageServices.Instance.CurrentThreadLangage?.Name ?? string.Empty;
            if (lang.Contains("tn"))
            {
                titleLabel.Text = NotifItem.Title_AR ?? NotifItem.Title;
                descriptionLabel.Text = NotifItem.Description_AR ?? NotifItem.Description;
            }
            else if (lang.Contains("fr"))
            {
                titleLabel.Text = NotifItem.Title_FR ?? NotifItem.Title;
                descriptionLabel.Text = NotifItem.Description_FR ?? NotifItem.Description;
            }
            else
            {
                titleLabel.Text = NotifItem.Title;
                descriptionLabel.Text = NotifItem.Description;
            }

            // The time is converted to local and includes a two-digit year and a 24-hour time.
            dateLabel.Text = NotifItem.CreatedDate.ToLocalTime().ToString("d MMM yy HH:mm");
            unreadDot.IsVisible = !NotifItem.IsReaded;
        }

        private void Notification_Tapped(object sender, EventArgs e)
        {
            // The bound Activity object itself is marked as read, so re-initialising with the same
            // object keeps the dot hidden.
            if (NotifItem != null)
                NotifItem.IsReaded = true;

            // Setting IsReaded on the model does not re-run InitNotification, so the dot is hidden
            // directly.
            unreadDot.IsVisible = false;

            // Command receives NotifItem even when it is null.
            if (Command != null && Command.CanExecute(NotifItem))
                Command.Execute(NotifItem);
        }
    }
}
