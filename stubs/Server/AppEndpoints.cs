// Replacement of the app's backend server (not available here): reference data and app-level endpoints
// (sales agents, banners, contact-us, documents, settings, categories, governorates, Orange codes, files).
using System.Text.Json;

namespace Server;

public static class AppEndpoints
{
    public record IncrementBannerStatItem(Guid Id, int TotalView, int TotalImprition, int TotalClicked, int TotalSwiped);
    public record IncrementBannerStatRequest(List<IncrementBannerStatItem> Increments);
    public record DailyClick(DateTime Date, int TotalClicksPerDay, int CategoryId);
    public record VerifyOrangePromoCodeRequest(Guid UserId, string Code);

    public static void Map(RouteGroupBuilder api)
    {
        api.MapGet("/api/SalesAgentContact/GetAll", (ServerState s) =>
            Api.Ok(s.Seed.SalesAgents.Where(a => a.IsVisible).Select(a => a with { AgentPicture = s.Url(a.AgentPicture) }).ToList()));

        api.MapGet("/api/Banner/MobilePerType", (ServerState s, string type, string targetTypeId, string PageNumber, string PageSize) =>
        {
            var bannerType = Enum.TryParse<BannerType>(type, true, out var t) ? t : BannerType.HomePage;
            var target = Api.Int(targetTypeId);
            lock (s.Sync)
            {
                var page = Math.Max(1, Api.Int(PageNumber));
                var size = Api.Int(PageSize) <= 0 ? 20 : Api.Int(PageSize);
                return Api.Ok(s.Seed.Banners.Where(b => b.BannerType == bannerType && b.TargetTypeId == target)
                    .Skip((page - 1) * size).Take(size)
                    .Select(b => new Banner
                    {
                        Id = b.Id, OwnerName = b.OwnerName, PromoURI = s.Url(b.PromoURI), TotalView = b.TotalView, TotalClicked = b.TotalClicked,
                        BannerType = b.BannerType, TargetTypeId = b.TargetTypeId, ImageUri = s.Url(b.ImageUri),
                    }).ToList());
            }
        });

        api.MapPut("/api/Banner/Increment", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<IncrementBannerStatRequest>(req);
            lock (s.Sync)
                foreach (var item in body.Increments ?? new())
                {
                    var b = s.Seed.Banners.FirstOrDefault(x => x.Id == item.Id);
                    if (b == null) continue;
                    b.TotalView += item.TotalView;
                    b.TotalImprition += item.TotalImprition;
                    b.TotalClicked += item.TotalClicked;
                    b.TotalSwiped += item.TotalSwiped;
                }
            return Api.Ok();
        });

        api.MapPost("/api/ContactUs/post", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<JsonElement>(req);
            lock (s.Sync) s.ContactUsMessages.Add(body);
            return Api.Created();
        });

        api.MapGet("/api/AppDocs/GetCurrentDocument", (ServerState s) =>
            Api.Ok(Api.Page(s.Documents, 1, Math.Max(1, s.Documents.Count))));

        api.MapGet("/api/GeneralConfig/Get", (ServerState s, string os) =>
        {
            var osType = Enum.TryParse<UpdateOsType>(os, true, out var o) ? o : UpdateOsType.Android;
            return Api.Ok(new { BannersState = s.BannersState, AppUpdateStatus = s.Seed.Settings.AppUpdates.FirstOrDefault(u => u.UpdateOS == osType) });
        });

        api.MapGet("/api/Category/Categories", (ServerState s) => Api.Ok(Categories(s)));
        api.MapGet("/api/Init/HomePage", (ServerState s) => Api.Ok(new { Categories = Categories(s) }));

        api.MapPost("/api/ServiceCategory/DailyClick", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<List<DailyClick>>(req);
            lock (s.Sync)
                foreach (var c in body)
                {
                    var key = (c.CategoryId, c.Date.Date);
                    s.CategoryClicks[key] = s.CategoryClicks.GetValueOrDefault(key) + c.TotalClicksPerDay;
                }
            return Api.Created();
        });

        api.MapGet("/api/Governorate/All", (ServerState s) => Api.Ok(s.Seed.Governorates));

        api.MapPut("/api/OrangePromo/Verify", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<VerifyOrangePromoCodeRequest>(req);
            lock (s.Sync)
            {
                var user = s.FindUser(body.UserId);
                if (user == null) return Api.NotFound("User");
                var code = s.Seed.OrangePromoCodes.FirstOrDefault(c => string.Equals(c.Code, (body.Code ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
                var refused = code == null ? "Invalid code"
                    : code.ExpiresOn < DateTime.UtcNow ? "Promo code expired"
                    : s.OrangeCodeUsers.TryGetValue(code.Code, out var taker) && taker != user.Id ? "Promo code Already Used" : null;
                if (refused == null)
                {
                    user.IsOrangeUser = true;
                    s.OrangeCodeUsers[code.Code] = user.Id;
                }
                return Api.Ok(new { ResponseMsg = refused ?? "Code accepted", IsValid = refused == null });
            }
        });

        api.MapGet("/files/{name}", (ServerState s, string name) =>
            s.TryGetFile(name, out var bytes, out var type) ? Results.File(bytes, type) : Results.NotFound());
    }

    public static List<ServiceCategory> Categories(ServerState s) =>
        s.Seed.Categories.Select(c => c with { IconURI = s.Url(c.IconURI), CoverURI = s.Url(c.CoverURI) }).ToList();
}
