// Replacement of the app's backend server (not available here): the routes of the client's PromoController
// (server-api.md §8, "Suggested route" column).
namespace Server;

public static class PromoEndpoints
{
    public record PromoPicture(byte[] Picture, int Order);
    public record PostPromoRequest(Guid UserId, string PromoName, double RegularPrice, double Price, string Description, string FullAddress,
        double AddressLatitude, double AddressLongitude, int PromoServiceCategoryId, List<PromoPicture> Pictures);
    public record PutPromoRequest(int Id, string PromoName, double RegularPrice, double Price, string Description, string FullAddress,
        double AddressLatitude, double AddressLongitude, int PromoServiceCategoryId, List<StoredPicture> OldPictures, List<PromoPicture> NewPictures,
        double UserLatitude, double UserLongitude);
    public record PutPromoVisibilityRequest(int PromoId, bool IsVisible);

    public static void Map(RouteGroupBuilder api)
    {
        var promo = api.MapGroup("/api/Promo");

        promo.MapPost("", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PostPromoRequest>(req);
            var pictures = Store(s, body.Pictures);
            lock (s.Sync)
            {
                var creator = s.FindUser(body.UserId);
                if (creator == null) return Api.NotFound("User");
                var now = DateTime.UtcNow;
                var p = new Promo
                {
                    Id = s.NextId(), UserId = creator.Id, PromoName = body.PromoName, RegularPrice = body.RegularPrice, Price = body.Price,
                    Description = body.Description, FullAddress = body.FullAddress, AddressLatitude = body.AddressLatitude,
                    AddressLongitude = body.AddressLongitude, CategoryId = body.PromoServiceCategoryId, Pictures = pictures, CreatedDate = now, UpdatedDate = now,
                };
                s.Promos.Add(p);
                return Api.Created(Detail(s, p, body.AddressLatitude, body.AddressLongitude));
            }
        });

        promo.MapGet("/ByCreator/{id:guid}", (ServerState s, Guid id, string PageNumber, string PageSize) =>
        {
            lock (s.Sync)
                return Api.Ok(Api.Page(s.Promos.Where(p => p.UserId == id).OrderByDescending(p => p.CreatedDate).Select(p => Item(s, p)),
                    Api.Int(PageNumber), Api.Int(PageSize)));
        });

        promo.MapGet("/ByCreatorProfile/{id:guid}", (ServerState s, Guid id, string PageNumber, string PageSize) =>
        {
            lock (s.Sync)
                return Api.Ok(Api.Page(Visible(s).Where(p => p.UserId == id).OrderByDescending(p => p.CreatedDate).Select(p => Item(s, p)),
                    Api.Int(PageNumber), Api.Int(PageSize)));
        });

        promo.MapGet("", (ServerState s, string PageNumber, string PageSize, string categoryId, string state) =>
        {
            var category = Api.Int(categoryId);
            // News is the feed of the Orange users' promos.
            var news = Enum.TryParse<GettingListState>(state, true, out var st) && st == GettingListState.News;
            lock (s.Sync)
                return Api.Ok(Api.Page(Visible(s).Where(p => InCategory(s, p, category) && (!news || s.FindUser(p.UserId)?.IsOrangeUser == true))
                    .OrderByDescending(p => p.CreatedDate).Select(p => Item(s, p)), Api.Int(PageNumber), Api.Int(PageSize)));
        });

        promo.MapGet("/Trend", (ServerState s) =>
        {
            lock (s.Sync)
                return Api.Ok(Visible(s).OrderByDescending(p => p.TotalView).ThenByDescending(p => p.CreatedDate).Take(10).Select(p => Item(s, p)).ToList());
        });

        promo.MapGet("/Category/{id:int}", (ServerState s, int id) =>
        {
            lock (s.Sync)
                return Api.Ok(Visible(s).Where(p => InCategory(s, p, id)).OrderByDescending(p => p.CreatedDate).Select(p => Item(s, p)).ToList());
        });

        promo.MapPut("/IsVisible/{id:int}", async (ServerState s, HttpRequest req, int id) =>
        {
            var body = await Api.Body<PutPromoVisibilityRequest>(req);
            lock (s.Sync)
            {
                var p = s.Promos.FirstOrDefault(x => x.Id == id);
                if (p == null) return Api.NotFound("Promo");
                p.IsVisible = body.IsVisible;
                p.UpdatedDate = DateTime.UtcNow;
                return Api.Ok(Item(s, p));
            }
        });

        promo.MapGet("/{id:int}", (ServerState s, int id, string userId, string longitude, string latitude) =>
        {
            lock (s.Sync)
            {
                var p = s.Promos.FirstOrDefault(x => x.Id == id);
                if (p == null) return Api.NotFound("Promo");
                if (Api.Id(userId) != p.UserId) p.TotalView++;
                return Api.Ok(Detail(s, p, Api.Number(latitude), Api.Number(longitude)));
            }
        });

        promo.MapPut("", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PutPromoRequest>(req);
            var added = Store(s, body.NewPictures);
            lock (s.Sync)
            {
                var p = s.Promos.FirstOrDefault(x => x.Id == body.Id);
                if (p == null) return Api.NotFound("Promo");
                var keep = (body.OldPictures ?? new()).ToDictionary(x => x.Id, x => x.Order);
                p.Pictures = p.Pictures.Where(x => keep.ContainsKey(x.Id)).Select(x => { x.Order = keep[x.Id]; return x; }).Concat(added).ToList();
                (p.PromoName, p.RegularPrice, p.Price, p.Description, p.FullAddress, p.AddressLatitude, p.AddressLongitude, p.CategoryId) =
                    (body.PromoName, body.RegularPrice, body.Price, body.Description, body.FullAddress, body.AddressLatitude, body.AddressLongitude,
                     body.PromoServiceCategoryId);
                p.UpdatedDate = DateTime.UtcNow;
                return Api.Ok(Detail(s, p, body.UserLatitude, body.UserLongitude));
            }
        });
    }

    static List<StoredPicture> Store(ServerState s, List<PromoPicture> pictures) =>
        (pictures ?? new()).Where(p => p.Picture is { Length: > 0 })
            .Select(p => new StoredPicture { Id = s.NextId(), URI = s.StoreFile(p.Picture, "promo"), Order = p.Order, CreatedDate = DateTime.UtcNow }).ToList();

    static IEnumerable<Promo> Visible(ServerState s) => s.Promos.Where(p => p.IsVisible && s.FindUser(p.UserId)?.IsActive == true);

    /// <summary>Category 0 means all; a father category takes in its children.</summary>
    static bool InCategory(ServerState s, Promo p, int category) =>
        category == 0 || p.CategoryId == category || s.Seed.Categories.Any(c => c.Id == p.CategoryId && c.ParentId == category);

    static object Item(ServerState s, Promo p) => new
    {
        p.Id, p.PromoName, p.RegularPrice, p.Price, p.FullAddress, CoverPicture = p.Pictures.OrderBy(x => x.Order).FirstOrDefault()?.URI, p.IsVisible,
        PromoServiceCategoryId = p.CategoryId, p.Status, p.CreatedDate,
    };

    static object Detail(ServerState s, Promo p, double lat, double lon)
    {
        var u = s.FindUser(p.UserId);
        var rates = s.Rates.Where(r => r.RatedForId == p.UserId).ToList();
        double Avg(Func<Rate, double> f) => rates.Count == 0 ? 0 : Math.Round(rates.Average(f), 2);
        return new
        {
            p.Id, p.PromoName, p.RegularPrice, p.Price, p.Description, p.FullAddress, p.AddressLatitude, p.AddressLongitude,
            PromoServiceCategoryId = p.CategoryId, p.Status, p.TotalView, p.CreatedDate, p.UpdatedDate, Pictures = p.Pictures.OrderBy(x => x.Order).ToList(),
            ProviderId = p.UserId, ProviderName = u?.Name, ProviderPictureURI = u?.ProfilePicture, ProviderPhoneNumber = u?.PhoneNumber,
            ProviderRate = u?.Statistics.FinalRate ?? 0, ProviderIsIdentityVerified = u?.IdentityStatus == IdentityStatus.Confirmed,
            ProviderIsCertified = u != null && u.CertifiedStatus != 0, ProviderTotalNotes = rates.Count,
            ProviderDistancePerKM = (int)Math.Round(ServerState.DistanceKm(lat, lon, p.AddressLatitude, p.AddressLongitude)),
            FinalRate = Avg(r => r.FinalRate), TotalRates = rates.Count, QualityServiceRate = Avg(r => r.ServiceQualityRate),
            ServiceCostRate = Avg(r => r.PriceQualityRate), PonctualityRate = Avg(r => r.PunctualityRate), PolitenessRate = Avg(r => r.PolitnessRate),
            OtherPromos = Visible(s).Where(x => x.UserId == p.UserId && x.Id != p.Id).OrderByDescending(x => x.CreatedDate).Take(10).Select(x => Item(s, x)).ToList(),
        };
    }
}
