/*
 * Backs the wallet transactions screen, which shows the user's coin total and a paged list of
 * transactions. Init reads the total from the user, then InitTransactions loads a page and appends
 * it to Transactions. The static ProviderMoreCommandRef fetches the next page while HasNextPage is
 * set and no load is running. RefreshCommand starts over from page 1, and PayCoinsCommand opens
 * the coin pack offer page. These paths share PageIndex and IsProviderMoreRunning to keep page
 * loads in order.
 */
namespace Bridario.MobileApp.Client.ClientApp.ViewModels.BaseViewModels.WalletViewModels
{
    using Bridario.MobileApp.Client.AppToolKit.Services.AppServices;
    using Bridario.MobileApp.Client.ClientApp.Services.ClientServices;
    using Bridario.MobileApp.Client.ClientApp.Services.ClientServices._UserServices;
    using Bridario.MobileApp.Client.ClientApp.Views.BasePages.Wallet_Pages;
    using Bridario.MobileApp.Client.Core.DTOs.ClientDTO.UserDTOs.WalletDTO;
    using System;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class TransactionsPageViewModel : BaseViewModel
    {
        private Command refreshCommand;
        private Command payCoinsCommand;
        private bool isProviderMoreRunning = false;
        private bool isEmpty = false;
        private int totalCoins = 0;

        /// <summary>
        /// Static so it can be reached without a reference to this instance. Each new instance
        /// replaces it with a command bound to itself.
        /// </summary>
        public static Command ProviderMoreCommandRef { get; set; }

        public TransactionsPageViewModel()
        {
            // Set before Init so the load-more command stays blocked until the first page has
            // loaded or failed.
            IsProviderMoreRunning = true;
            Init();

            RefreshCommand = new Command(async () =>
            {
                try
                {
                    IsRefreshing = true;
                    Transactions.Clear();
                    // Resetting to 1 before Init makes InitTransactions clear the list and request
                    // the first page.
                    PageIndex = 1;
                    Init();
                    IsRefreshing = false;
                }
                catch (Exception ex)
                {
                    TrackServices.TrackException(ex, "TransactionsPageViewModel", "RefreshCommand");
                }
            });

            ProviderMoreCommandRef = new Command(async () =>
            {
                try
                {
                    // While IsProviderMoreRunning is true, further calls do nothing. For example,
                    // with page 1 loaded and HasNextPage true, this asks for page 2 and appends
                    // it.
                    if (HasNextPage && !IsProviderMoreRunning)
                    {
                        PageIndex++;
                        InitTransactions(PageIndex);
                    }
                }
                catch (Exception ex)
                {
                    IsProviderMoreRunning = false;
                    TrackServices.TrackException(ex, "TransactionsPageViewModel", "ProviderMoreCommandRef");
                }
            });

            PayCoinsCommand = new Command(async () =>
            {
                try
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        await Application.Current.MainPage.Navigation.PushAsync(new CoinPackOfferPage());
                        // The short delay keeps IsBusy set just after the push, so a quick second
                        // tap does not push the page twice.
                        await Task.Delay(100);
                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    TrackServices.TrackException(ex, "TransactionsPageViewModel", "PayCoinsCommand");
                };
            });
        }

        /// <summary>
        /// Taken from the last page received. It stays false until a page arrives, so load-more
        /// does nothing before then.
        /// </summary>
        private bool HasNextPage { get; set; }
        private int PageIndex { get; set; } = 1;
        public bool IsProviderMoreRunning
        {
            get => isProviderMoreRunning;
            set => SetProperty(ref isProviderMoreRunning, value);
        }
        public bool IsEmpty
        {
            get => isEmpty;
            set => SetProperty(ref isEmpty, value);
        }
        public int TotalCoins
        {
            get => totalCoins;
            set => SetProperty(ref totalCoins, value);
        }
        public Command RefreshCommand
        {
            get => refreshCommand;
            set => SetProperty(ref refreshCommand, value);
        }
        public Command PayCoinsCommand
        {
            get => payCoinsCommand;
            set => SetProperty(ref payCoinsCommand, value);
        }
        private ObservableCollection<GetWalletTransactionsResponse> transactions = new ObservableCollection<GetWalletTransactionsResponse>();
        public ObservableCollection<GetWalletTransactionsResponse> Transactions
        {
            get
            {
                return transactions;
            }
        }

        #region function's

        private async void Init()
        {
            try
            {
                // The coin total comes from the user's wallet. If this call fails, no transactions
                // are requested, and the catch unblocks load-more.
                var user = await UserServices.GetUserAsync(false);
                TotalCoins = user.Wallet.TotalCoins;
                InitTransactions();
            }
            catch (Exception ex)
            {
                IsProviderMoreRunning = false;
                TrackServices.TrackException(ex, "TransactionsPageViewModel", "Init");
            }
        }
        private async void InitTransactions(int pageIndex = 1)
        {
            try
            {
                IsProviderMoreRunning = true;

                // Checks the PageIndex property, not the argument, so the list is cleared only
                // while the view model is on page 1.
                if (PageIndex == 1)
                {
                    Transactions.Clear();
                }

                var pageResults = await WalletServices.GetWalletTransactionsAsync(pageIndex);
                if (pageResults != null)
                {
                    HasNextPage = pageResults.HasNextPage;
                    // IsEmpty follows the count of the page just received, not the whole list.
                    IsEmpty = pageResults.Data.Count <= 0;
                    foreach (var item in pageResults.Data)
                    {
                        // Inserting at Count appends, keeping the server's order across pages.
                        Transactions.Insert(Transactions.Count, item);
                    }
                }
                else
                {
                    // A null answer marks the list empty only for the first page. For later pages,
                    // HasNextPage keeps its last value.
                    if (pageIndex == 1)
                        IsEmpty = true;
                }
                IsProviderMoreRunning = false;
            }
            catch (Exception ex)
            {
                // Any failure marks the list empty and unblocks load-more, so a later call can try
                // again.
                IsEmpty = true;
                IsProviderMoreRunning = false;
                TrackServices.TrackException(ex, "TransactionsPageViewModel", "InitTransactions");
            }
        }
        #endregion
    }
}
