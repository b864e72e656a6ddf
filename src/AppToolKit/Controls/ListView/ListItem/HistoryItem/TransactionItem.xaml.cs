/*
 * Fills one wallet transaction row when its Transaction property changes. It picks the name and
 * description in the language of the current culture, then sets the date, a sign, a colour and the
 * coin amount. The culture is read once in the constructor, or loaded asynchronously on the first
 * Transaction change if it was null then. Exceptions are reported to TrackServices, not rethrown.
 */
using System;
using System.Globalization;
using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.ListView.ListItem.HistoryItem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransactionItem : ContentView
    {
        /// <summary>
        /// Defaults to null and binds TwoWay unless a binding says otherwise.
        /// </summary>
        public static readonly BindableProperty TransactionProperty =
  BindableProperty.Create(
      propertyName: "Transaction",
      returnType: typeof(GetWalletTransactionsResponse),
      declaringType: typeof(TransactionItem),
      defaultValue: default(GetWalletTransactionsResponse),
      defaultBindingMode: BindingMode.TwoWay);

        private CultureInfo culture;

        public TransactionItem()
        {
            InitializeComponent();
            // May be null here; the handler then loads it before first use.
            culture = LanguageServices.Instance.CurrentThreadLangage;

        }

        public GetWalletTransactionsResponse Transaction { get => (GetWalletTransactionsResponse)GetValue(TransactionProperty); set => SetValue(TransactionProperty, value); }

        /// <summary>
        /// Async void, so the caller never waits; it only awaits when culture is still null.
        /// </summary>
        protected override async void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            try
            {
                // All other property changes are ignored.
                if(propertyName == TransactionProperty.PropertyName)
                {
                    if(culture == null)
                    {
                        culture = await LanguageServices.Instance.InitCurrentThreadLanguageAsync();
                    }

                    // This is a case-sensitive substring test on the culture name. A name
                    // containing "tn" takes the _AR fields before "fr" is tried, and every other
                    // culture uses the unsuffixed fields.
                    if (culture.Name.Contains("tn"))
                    {
                        nameLabel.Text = Transaction.Name_AR;
                        descriptionLabel.Text = Transaction.TransactionDescription_AR;
                        // An empty description hides the label, so the row shrinks.
                        descriptionLabel.IsVisible = !string.IsNullOrEmpty(Transaction.TransactionDescription_AR);
                    }
                    else if (culture.Name.Contains("fr"))
                    {
                        nameLabel.Text = Transaction.Name_FR;
                        descriptionLabel.Text = Transaction.TransactionDescription_FR;
                        descriptionLabel.IsVisible = !string.IsNullOrEmpty(Transaction.TransactionDescription_FR);
                    }
                    else
                    {
                        nameLabel.Text = Transaction.Name;
                        descriptionLabel.Text = Transaction.TransactionDescription;
                        descriptionLabel.IsVisible = !string.IsNullOrEmpty(Transaction.TransactionDescription);
                    }

                    // The month name follows the thread's current culture, not the culture field.
                    dateLabel.Text = Transaction.TransactionDate.ToString("dd MMMM yy");
                    coinLabel.TextColor = Transaction.IsDeposit ? Utils.Colors.Sucess : Utils.Colors.Error;
                    // Only the sign goes here; the amount goes in coinAmountLabel.
                    valueLabel.Text = Transaction.IsDeposit ? "+" : "-";
                    coinAmountLabel.Text = Transaction.CoinAmount.ToString();
                }
            }
            catch (Exception ex)
            {

                // Labels set before the exception keep their new values.
                TrackServices.TrackException(ex, nameof(TransactionItem), nameof(OnPropertyChanged));
            }

            
        }
    }
}
