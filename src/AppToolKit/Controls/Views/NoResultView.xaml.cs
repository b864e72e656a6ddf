/*
 * NoResultView shows an empty-state picture and a localized message chosen by its Type property.
 * Setting Type, directly or through a binding, raises OnPropertyChanged, which calls InitName to
 * set statusImage and msgLabel for that type. Any exception in either step goes to TrackServices
 * instead of reaching the caller, so a failed update leaves the view showing whatever it had
 * before.
 */
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.AppToolKit.Utils;
using System;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoResultView : ContentView
    {
        /// <summary>
        /// Registered under the name "Type", which OnPropertyChanged compares against to know when
        /// to refresh the picture and text.
        /// </summary>
        public static readonly BindableProperty TypeProperty =
            BindableProperty.Create("Type", typeof(NoResultType), typeof(NoResultView), null, BindingMode.TwoWay);


        public NoResultView()
        {

            InitializeComponent();


        }


        public NoResultType Type
        {
            set { SetValue(TypeProperty, value); }
            get { return (NoResultType)GetValue(TypeProperty); }
        }


        /// <summary>
        /// The base call runs first so bound listeners are notified as usual, and only a Type
        /// change triggers InitName.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {

            try
            {
                base.OnPropertyChanged(propertyName);
                if (propertyName == TypeProperty.PropertyName)
                {
                    InitName();

                }
             
            }
            catch (Exception ex)
            {
                TrackServices.TrackException(ex, "NoResultView", "OnPropertyChanged");

            }

        }

        /// <summary>
        /// Reads the current Type and sets both the image and the message, looking the text up by
        /// key in the current language resources. A Type value with no matching case changes
        /// nothing, so the previous image and text stay.
        /// </summary>
        public  void InitName()
        {

            try
            {


                switch (Type)
                {
                    case NoResultType.Notif:
                        this.statusImage.Source = Images.NoResult_Notif;
                        this.msgLabel.Text = LanguageServices.Instance.Resources["No_Notifications_yet"];
                        break;
                    case NoResultType.Favourite:
                        this.statusImage.Source = Images.NoResult_Favourite;
                        this.msgLabel.Text = LanguageServices.Instance.Resources["No_favorite_providers_yet"];
                        break;
                    case NoResultType.Msgs:
                        this.statusImage.Source = Images.NoResult_Msgs;
                        this.msgLabel.Text = LanguageServices.Instance.Resources["No_messages_yet"];
                        break;
                    case NoResultType.Internet:
                        this.statusImage.Source = Images.NoResult_Internet;
                        this.msgLabel.Text = LanguageServices.Instance.Resources["No_connection"];
                        break;
                    // Providers and Search show different pictures but share the same "No_result"
                    // message.
                    case NoResultType.Providers:
                        this.statusImage.Source = Images.NoResult_Providers;
                        this.msgLabel.Text = LanguageServices.Instance.Resources["No_result"];
                        break;
                    case NoResultType.Search:
                        this.statusImage.Source = Images.NoResult_Search;
                        this.msgLabel.Text = LanguageServices.Instance.Resources["No_result"];
                        break;
                    case NoResultType.Promo:
                        this.statusImage.Source = Images.NoResult_Promo;
                        this.msgLabel.Text = LanguageServices.Instance.Resources["No_Promo_Yet"];
                        break;
                    case NoResultType.Announce:
                        this.statusImage.Source = Images.NoResult_Announce;
                        this.msgLabel.Text = LanguageServices.Instance.Resources["No_Announce_Yet"];
                        break;
                    // Transactions uses the coin icon rather than a dedicated empty-state picture.
                    case NoResultType.Transactions:
                        this.statusImage.Source = Images.Icoin;
                        this.msgLabel.Text = LanguageServices.Instance.Resources["No_transactions_yet"];
                        break;
                }

            }
            catch (Exception ex)
            {
                // The image is set before the text in each case, so if the text lookup throws, the
                // new picture may show beside the old message.
                TrackServices.TrackException(ex, "NoResultView", "InitName");

            }

        }
    }


}
