// Replacement of the app's backend server (not available here): client demands, provider search and profile,
// coin unlocks, wallet, coin packs and subscriptions. Payments go through a billing service that this server
// does not stand in for: a payment stays unpaid until ServerState.MarkPaymentPaid (a test's call) says otherwise.
namespace Server;

public static class MarketEndpoints
{
    public record DemandPicture(byte[] Picture, int Order);
    public record PostClientDemandRequest(string Description, string FullAddress, double AddressLatitude, double AddressLongitude,
        Guid UserCreatorId, int DemandServiceCategoryId, List<DemandPicture> Pictures);
    public record PutClientDemandVisibilityRequest(int ClientDemandId, bool IsVisible);
    public record UnlockClientDemandRequest(Guid ProviderId, int ClientDemandId);
    public record PaySubsRequest(Guid UserId, int SubsOfferId);
    public record InitPaymentSubsRequest(int PaymentSubsId, InitPaymentRequestType Action);
    public record PayCoinRequest(int WalletId, Guid UserId, int CoinPackOfferId);
    public record InitPaymentCoinRequest(int PaymentCoinId, InitPaymentRequestType Action);

    public static void Map(RouteGroupBuilder api)
    {
        // ---- client demands ----
        api.MapPost("/api/ClientDemand", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PostClientDemandRequest>(req);
            var pictures = (body.Pictures ?? new()).Where(p => p.Picture is { Length: > 0 })
                .Select(p => new StoredPicture { Id = s.NextId(), URI = s.StoreFile(p.Picture, "demand"), Order = p.Order, CreatedDate = DateTime.UtcNow }).ToList();
            lock (s.Sync)
            {
                var creator = s.FindUser(body.UserCreatorId);
                if (creator == null) return Api.NotFound("User");
                var d = new Demand
                {
                    Id = s.NextId(), UserId = creator.Id, Description = body.Description, FullAddress = body.FullAddress,
                    AddressLatitude = body.AddressLatitude, AddressLongitude = body.AddressLongitude, CategoryId = body.DemandServiceCategoryId,
                    Pictures = pictures, CreatedDate = DateTime.UtcNow,
                };
                s.Demands.Add(d);
                foreach (var p in s.Users.Where(u => u.IsActive && u.Id != creator.Id && u.Type != UserType.User && u.ServiceCanDo.Any(c => c.ServiceCategoryId == d.CategoryId)))
                    s.AddActivity(p, ActivityFunctionType.NewClientDemand, d.Id, creator.Id, "New client demand", "Nouvelle demande", "طلب جديد", d.Description);
                return Api.Created(DemandItem(s, d, creator.Id));
            }
        });

        api.MapGet("/api/ClientDemand/{id:int}", (ServerState s, int id) =>
        {
            lock (s.Sync)
            {
                var d = s.Demands.FirstOrDefault(x => x.Id == id);
                if (d == null) return Api.NotFound("Client demand");
                d.TotalView++;
                return Api.Ok(DemandItem(s, d, Guid.Empty));
            }
        });

        api.MapGet("/api/ClientDemand/home", (ServerState s, HttpRequest req, string userId, string PageNumber, string PageSize) =>
        {
            // No category given means every category.
            var categories = req.Query["categoriesIds"].Select(Api.Int).ToHashSet();
            var viewer = Api.Id(userId);
            lock (s.Sync)
                return Api.Ok(Api.Page(s.Demands.Where(d => d.IsVisible && d.UserId != viewer && (categories.Count == 0 || categories.Contains(d.CategoryId)))
                    .OrderByDescending(d => d.CreatedDate).Select(d => DemandItem(s, d, viewer)), Api.Int(PageNumber), Api.Int(PageSize)));
        });

        api.MapGet("/api/ClientDemand/ByCreator/{id:guid}", (ServerState s, Guid id, string PageNumber, string PageSize) =>
        {
            lock (s.Sync)
                return Api.Ok(Api.Page(s.Demands.Where(d => d.UserId == id).OrderByDescending(d => d.CreatedDate).Select(d => DemandItem(s, d, id)),
                    Api.Int(PageNumber), Api.Int(PageSize)));
        });

        api.MapPut("/api/ClientDemand/IsVisible/{id:int}", async (ServerState s, HttpRequest req, int id) =>
        {
            var body = await Api.Body<PutClientDemandVisibilityRequest>(req);
            lock (s.Sync)
            {
                var d = s.Demands.FirstOrDefault(x => x.Id == id);
                if (d == null) return Api.NotFound("Client demand");
                d.IsVisible = body.IsVisible;
                return Api.Ok(new
                {
                    d.Id, d.Description, d.FullAddress, d.AddressLatitude, d.AddressLongitude, d.TotalView, UpdatedDate = DateTime.UtcNow, d.Pictures,
                });
            }
        });

        api.MapPost("/api/ServicePayCoin/UnlockClientDemand", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<UnlockClientDemandRequest>(req);
            lock (s.Sync)
            {
                var provider = s.FindUser(body.ProviderId);
                var d = s.Demands.FirstOrDefault(x => x.Id == body.ClientDemandId);
                if (provider == null || d == null) return Api.NotFound(provider == null ? "Provider" : "Client demand");
                if (s.Unlocks.Contains((provider.Id, d.Id)) || d.UserId == provider.Id) return Api.Ok();
                var type = s.Seed.TransactionTypes.First(t => t.Key == "ClientDemand");
                if (provider.Wallet.TotalCoins < type.CoinAmount) return Api.Error(400, "Not enough coins");
                provider.Wallet.TotalCoins -= type.CoinAmount;
                provider.Statistics.TotalTransactions++;
                provider.Transactions.Add(new WalletTransaction
                {
                    Id = s.NextId(), Name = type.Name, Name_FR = type.Name_FR, Name_AR = type.Name_AR, CoinAmount = type.CoinAmount,
                    TransactionDate = DateTime.UtcNow, IsDeposit = false, TransactionDescription = type.Description,
                    TransactionDescription_FR = type.Description_FR, TransactionDescription_AR = type.Description_AR,
                });
                s.Unlocks.Add((provider.Id, d.Id));
                return Api.Ok();
            }
        });

        // ---- provider search and profile ----
        api.MapGet("/api/FindProvider/Profile/{providerId:guid}", (ServerState s, Guid providerId, string userId) =>
        {
            var viewer = Api.Id(userId);
            lock (s.Sync)
            {
                var p = s.FindUser(providerId);
                if (p == null || !p.IsActive || p.Type == UserType.User) return Api.NotFound("Provider");
                if (viewer != p.Id) p.Statistics.TotalVisitProfile++;
                var rates = s.Rates.Where(r => r.RatedForId == p.Id).OrderByDescending(r => r.CreatedDate).ToList();
                double Avg(Func<Rate, double> f) => rates.Count == 0 ? 0 : Math.Round(rates.Average(f), 2);
                var canDo = p.ServiceCanDo.Select(c => c.ServiceCategoryId).ToHashSet();
                return Api.Ok(new
                {
                    p.Id, IsFavourised = s.FindUser(viewer)?.FavouriteProviders.Contains(p.Id) ?? false,
                    IsUserRatedBefore = rates.Any(r => r.RatedById == viewer), p.Name, p.PhoneNumber, p.CurrentAddress?.FullAddress,
                    p.SkillsDescription, p.Certafication, p.YearExperience, p.IdentityStatus, p.CertifiedStatus, p.CreatedDate,
                    IsAbleToRate = viewer != p.Id && s.FindUser(viewer) != null,
                    p.Statistics.FinalRate, p.Statistics.TotalCalls, p.Statistics.TotalComments, p.Statistics.TotalVisitProfile,
                    p.Statistics.TotalMessages, TotalRates = rates.Count,
                    QualityServiceRate = Avg(r => r.ServiceQualityRate), ServiceCostRate = Avg(r => r.PriceQualityRate),
                    PonctualityRate = Avg(r => r.PunctualityRate), PolitenessRate = Avg(r => r.PolitnessRate),
                    p.Pictures, Rates = rates.Select(r => UserEndpoints.RateItem(s, r)).ToList(),
                    OtherServices = AppEndpoints.Categories(s).Where(c => canDo.Contains(c.Id)).ToList(),
                    SkillsTags = p.SkillsKeyWords.Select(k => k.KeyWord).ToList(),
                });
            }
        });

        api.MapGet("/api/FindProvider/FindProviderByKeyword/{keyword}", (ServerState s, string keyword, string longitude, string latitude) =>
        {
            var k = (keyword ?? "").Trim();
            bool Has(string text) => !string.IsNullOrEmpty(text) && text.Contains(k, StringComparison.OrdinalIgnoreCase);
            lock (s.Sync)
            {
                var categories = s.Seed.Categories.Where(c => Has(c.Name) || Has(c.Name_FR) || Has(c.Name_AR)).Select(c => c.Id).ToHashSet();
                var found = Providers(s).Where(p => k.Length > 0 && (Has(p.Name) || Has(p.SkillsDescription) || p.SkillsKeyWords.Any(w => Has(w.KeyWord))
                    || p.ServiceCanDo.Any(c => categories.Contains(c.ServiceCategoryId))));
                return Api.Ok(ByDistance(s, found, Api.Number(latitude), Api.Number(longitude)).Select(x => x.Item).ToList());
            }
        });

        api.MapGet("/api/FindProvider/FindProviderByCategory/{catId:int}", (ServerState s, int catId, string longitude, string latitude) =>
        {
            lock (s.Sync)
            {
                var found = ByDistance(s, Providers(s).Where(p => p.ServiceCanDo.Any(c => c.ServiceCategoryId == catId)), Api.Number(latitude), Api.Number(longitude));
                // Boosted: the providers with an active subscription.
                var boost = found.Where(x => x.User.SubscriptionStatus.Status == SubscriptionStatus.Active).Select(x => new
                {
                    x.Item.Id, x.Item.Name, x.Item.PictureURI, x.Item.Rate, x.Item.DistancePerKM, x.User.Statistics.TotalCalls,
                    x.User.Statistics.TotalComments, x.User.Statistics.TotalVisitProfile, x.User.Statistics.TotalMessages,
                    Badge = x.Item.IsIdentityVerified ? "Verified" : "", BadgeColor = "#2E7D32", BadgeIconURI = "",
                }).ToList();
                return Api.Ok(new { Providers = found.Select(x => x.Item).ToList(), BoostProviders = boost });
            }
        });

        // ---- subscriptions ----
        api.MapGet("/api/SubscriptionOffer", (ServerState s) => Api.Ok(s.Seed.SubscriptionOffers.Where(o => o.IsVisible).ToList()));

        api.MapPost("/api/PaymentSubscription/Pay", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PaySubsRequest>(req);
            lock (s.Sync)
            {
                if (s.FindUser(body.UserId) == null) return Api.NotFound("User");
                if (s.Seed.SubscriptionOffers.All(o => o.Id != body.SubsOfferId || !o.IsVisible)) return Api.NotFound("Subscription offer");
                var p = new Payment { Id = s.NextId(), IsSubscription = true, UserId = body.UserId, OfferId = body.SubsOfferId, Date = DateTime.UtcNow };
                s.Payments.Add(p);
                return Api.Created(new { p.Id, p.Date, PaymentURI = s.Url($"payment/{p.Id}") });
            }
        });

        api.MapPut("/api/PaymentSubscription/Init/{id:int}", async (ServerState s, HttpRequest req, int id) =>
        {
            var body = await Api.Body<InitPaymentSubsRequest>(req);
            lock (s.Sync)
            {
                var p = s.Payments.FirstOrDefault(x => x.Id == id && x.IsSubscription);
                if (p == null) return Api.NotFound("Payment");
                var status = Settle(s, p, body.Action);
                return Api.Ok(new { p.Id, Date = DateTime.UtcNow, Status = status });
            }
        });

        // ---- wallet ----
        api.MapGet("/api/Wallet/Transactions/{id:guid}", (ServerState s, Guid id, string PageNumber, string PageSize) => UserEndpoints.WithUser(s, id, u =>
            Api.Ok(Api.Page(u.Transactions.OrderByDescending(t => t.TransactionDate), Api.Int(PageNumber), Api.Int(PageSize)))));

        api.MapGet("/api/CoinPackOffer", (ServerState s) =>
            Api.Ok(s.Seed.CoinPackOffers.Select(o => o with { ImageURI = s.Url(o.ImageURI) }).ToList()));

        api.MapPost("/api/PaymentCoin/Pay", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PayCoinRequest>(req);
            lock (s.Sync)
            {
                if (s.FindUser(body.UserId) == null) return Api.NotFound("User");
                if (s.Seed.CoinPackOffers.All(o => o.Id != body.CoinPackOfferId)) return Api.NotFound("Coin pack");
                var p = new Payment { Id = s.NextId(), UserId = body.UserId, OfferId = body.CoinPackOfferId, Date = DateTime.UtcNow };
                s.Payments.Add(p);
                return Api.Created(new { p.Id, p.Date, PaymentURI = s.Url($"payment/{p.Id}") });
            }
        });

        api.MapPut("/api/PaymentCoin/Init/{id:int}", async (ServerState s, HttpRequest req, int id) =>
        {
            var body = await Api.Body<InitPaymentCoinRequest>(req);
            lock (s.Sync)
            {
                var p = s.Payments.FirstOrDefault(x => x.Id == id && !x.IsSubscription);
                if (p == null) return Api.NotFound("Payment");
                var status = Settle(s, p, body.Action);
                return Api.Ok(new { p.Id, Date = DateTime.UtcNow, Status = status, TotalWalletBalance = s.FindUser(p.UserId)?.Wallet.TotalCoins ?? 0 });
            }
        });

        api.MapGet("/api/TransactionType/Type/{type}", (ServerState s, string type) =>
        {
            var t = s.Seed.TransactionTypes.FirstOrDefault(x => string.Equals(x.Key, type, StringComparison.OrdinalIgnoreCase));
            return t == null ? Api.NotFound("Transaction type") : Api.Ok(t);
        });

        // The page the app opens at PaymentURI: this server is not the billing service, so nothing here pays.
        api.MapGet("/payment/{id:int}", (ServerState s, int id) =>
        {
            lock (s.Sync)
            {
                var p = s.Payments.FirstOrDefault(x => x.Id == id);
                if (p == null) return Results.NotFound();
                var what = p.IsSubscription
                    ? $"subscription \"{s.Seed.SubscriptionOffers.First(o => o.Id == p.OfferId).PackName}\""
                    : $"coin pack \"{s.Seed.CoinPackOffers.First(o => o.Id == p.OfferId).PackName}\"";
                var state = p.Settled ? "paid" : p.Cancelled ? "cancelled" : p.Paid ? "paid, not yet confirmed by the app" : "unpaid";
                return Results.Content($"<html><body><h3>Payment #{p.Id}</h3><p>{System.Net.WebUtility.HtmlEncode(what)}: {state}.</p>" +
                    "<p>The billing service is not part of this server; no payment can be made here.</p></body></html>", "text/html");
            }
        });
    }

    /// <summary>Done credits the coins or starts the subscription once, and only for a payment the billing service reported paid.</summary>
    static PaymentStatus Settle(ServerState s, Payment p, InitPaymentRequestType action)
    {
        if (p.Settled) return PaymentStatus.Success;
        if (action == InitPaymentRequestType.Cancelled || p.Cancelled)
        {
            p.Cancelled = true;
            return PaymentStatus.Cancelled;
        }
        if (!p.Paid) return PaymentStatus.Pending;
        var user = s.FindUser(p.UserId);
        if (user == null) return PaymentStatus.Pending;
        p.Settled = true;
        var now = DateTime.UtcNow;
        if (p.IsSubscription)
        {
            var offer = s.Seed.SubscriptionOffers.First(o => o.Id == p.OfferId);
            var from = user.SubscriptionStatus.Status == SubscriptionStatus.Active && user.SubscriptionStatus.ExpirationDay > now ? user.SubscriptionStatus.ExpirationDay : now;
            user.SubscriptionStatus = new UserSubscription { StartDate = now, Status = SubscriptionStatus.Active, ExpirationDay = from.AddMonths(offer.PackPeriodPerMonth) };
        }
        else
        {
            var pack = s.Seed.CoinPackOffers.First(o => o.Id == p.OfferId);
            user.Wallet.TotalCoins += pack.TotalCoin;
            user.Statistics.TotalTransactions++;
            user.Transactions.Add(new WalletTransaction
            {
                Id = s.NextId(), Name = pack.PackName, Name_FR = pack.PackName, Name_AR = pack.PackName, CoinAmount = pack.TotalCoin,
                TransactionDate = now, IsDeposit = true, TransactionDescription = $"Coin pack {pack.PackName}",
                TransactionDescription_FR = $"Pack de pièces {pack.PackName}", TransactionDescription_AR = pack.PackName,
            });
        }
        return PaymentStatus.Success;
    }

    static IEnumerable<User> Providers(ServerState s) => s.Users.Where(u => u.IsActive && u.Type != UserType.User && u.Type != UserType.None);

    record Found(User User, ProviderItem Item);
    public record ProviderItem(Guid Id, string Name, string PictureURI, double Rate, int DistancePerKM, bool IsIdentityVerified, bool IsCertified,
        int TotalNotes, UserType ProviderType);

    static List<Found> ByDistance(ServerState s, IEnumerable<User> providers, double lat, double lon) =>
        providers.Select(p =>
        {
            var a = p.CurrentAddress;
            var km = a == null ? double.MaxValue : ServerState.DistanceKm(lat, lon, a.Latitude, a.Longitude);
            return (km, found: new Found(p, new ProviderItem(p.Id, p.Name, p.ProfilePicture, p.Statistics.FinalRate, a == null ? 0 : (int)Math.Round(km),
                p.IdentityStatus == IdentityStatus.Confirmed, p.CertifiedStatus != 0, p.Statistics.TotalRates, p.Type)));
        }).OrderBy(x => x.km).Select(x => x.found).ToList();

    static object DemandItem(ServerState s, Demand d, Guid viewer)
    {
        var u = s.FindUser(d.UserId);
        return new
        {
            d.Id, d.UserId, UserName = u?.Name, u?.PhoneNumber, UserPicture = u?.ProfilePicture, d.Description, d.FullAddress,
            Pictures = d.Pictures.OrderBy(p => p.Order).ToList(), d.AddressLatitude, d.AddressLongitude, d.TotalView, d.IsVisible, d.Status, d.CreatedDate,
            IsNeedToPay = viewer != d.UserId && !s.Unlocks.Contains((viewer, d.Id)),
        };
    }
}
