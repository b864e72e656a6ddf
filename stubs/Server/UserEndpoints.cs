// Replacement of the app's backend server (not available here): the routes of the client's UserController
// (server-api.md §8, "Suggested route" column) and /api/Rate.
using System.Text.Json;

namespace Server;

public static class UserEndpoints
{
    public record PicturesItem(PictureType Type, int Order, byte[] Image);
    public record PutUserInfoRequest(Guid Id, string FirstName, string LastName, DateTime? Birthday, string SkillsDescription, string Certafication,
        UserYearExperience YearExperience, int Gender, PicturesItem NewProfilePicture, List<Picture> OldPictures, List<PicturesItem> NewGalleryPictures,
        double ProfileCompletedPerPercent);
    public record SignUpUserRequest(string PhoneNumber, string FirstName, string LastName, string Email, string AppleId, byte[] Picture,
        string PictureURI, UserType Type, Address Address, List<int> SelectedCategoriesId);
    public record PutCurrentAddressRequest(Guid UserId, int AddressId);
    public record PutAddressesRequest(Guid UserId, List<Address> Addresses);
    public record PutCanDoRequest(Guid UserId, UserType UserType, List<int> NewCanDoCatIds);
    public record PostIdenityReqRequest(byte[] Picture1URI, byte[] Picture2URI, Guid UserId);
    public record PostCallRequest(DateTime CallDate, Guid CalledByWhoId, Guid CalledWhoUserId);
    public record PutCallMatchingStatusRequest(int Id, MatchingStatus MatchingStatus);
    public record PostReportRequest(Guid UserId, Guid ProviderId);
    public record PostRateRequest(double ServiceQualityRate, double PunctualityRate, double PolitnessRate, double PriceQualityRate,
        string Description, Guid RatedById, Guid RatedForId);
    public record PutRateRequest(int Id, double ServiceQualityRate, double PunctualityRate, double PolitnessRate, double PriceQualityRate, string Description);
    public record FavouriteProviderRequest(Guid UserId, Guid ProviderId);

    public static void Map(RouteGroupBuilder api)
    {
        var user = api.MapGroup("/api/User");

        user.MapGet("/{id:guid}", (ServerState s, Guid id) => WithUser(s, id, u => Api.Ok(u)));

        user.MapGet("/Abbreviated/{id:guid}", (ServerState s, Guid id) => WithUser(s, id, u =>
            Api.Ok(new { u.Id, u.Name, u.ProfilePicture, u.Type, u.PhoneNumber })));

        user.MapPut("/Info", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PutUserInfoRequest>(req);
            return WithUser(s, body.Id, u =>
            {
                u.FirstName = body.FirstName ?? u.FirstName;
                u.LastName = body.LastName ?? u.LastName;
                u.Birthday = body.Birthday ?? u.Birthday;
                u.SkillsDescription = body.SkillsDescription;
                u.Certafication = body.Certafication;
                u.YearExperience = body.YearExperience;
                u.Gender = body.Gender;
                u.Statistics.ProfileCompletedPerPercent = body.ProfileCompletedPerPercent;
                var keep = (body.OldPictures ?? new()).Select(p => p.Id).ToHashSet();
                var pictures = u.Pictures.Where(p => p.Type == PictureType.ProfilePicture ? body.NewProfilePicture?.Image == null : keep.Contains(p.Id)).ToList();
                if (body.NewProfilePicture?.Image != null)
                    pictures.Add(new Picture { Id = s.NextId(), Type = PictureType.ProfilePicture, URI = s.StoreFile(body.NewProfilePicture.Image, "profile") });
                foreach (var g in body.NewGalleryPictures ?? new())
                    if (g.Image != null)
                        pictures.Add(new Picture { Id = s.NextId(), Type = PictureType.Gallery, Order = g.Order, URI = s.StoreFile(g.Image, "gallery") });
                u.Pictures = pictures;
                return Api.Ok(u);
            });
        });

        user.MapPut("/ReturnToUser/{id:guid}", (ServerState s, Guid id) => WithUser(s, id, u =>
        {
            if (u.Type != UserType.User) u.Statistics.TotalTimeProviderChangedToUser++;
            u.Type = UserType.User;
            return Api.Ok(u);
        }));

        user.MapPost("/SignUp", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<SignUpUserRequest>(req);
            var phone = ServerState.Digits(body.PhoneNumber);
            lock (s.Sync)
            {
                if (s.FindByPhone(phone) != null) return Api.Error(500, "User already exist!");
                if (!s.VerifiedPhones.Remove(phone, out var verified)) return Api.Error(500, "Phone number not verified");
                var u = s.NewUser(phone);
                u.FirstName = body.FirstName;
                u.LastName = body.LastName;
                u.Email = string.IsNullOrWhiteSpace(body.Email) ? verified.Email : body.Email;
                u.AppelId = string.IsNullOrWhiteSpace(body.AppleId) ? verified.AppleId : body.AppleId;
                u.Type = body.Type == UserType.None ? UserType.User : body.Type;
                // Without a picture of his own, the account gets the default avatar (the app reads a profile picture of every user).
                var picture = body.Picture is { Length: > 0 } ? s.StoreFile(body.Picture, "profile") : string.IsNullOrWhiteSpace(body.PictureURI) ? s.Url("files/icon-grey.png") : body.PictureURI;
                if (!string.IsNullOrWhiteSpace(picture))
                    u.Pictures.Add(new Picture { Id = s.NextId(), Type = PictureType.ProfilePicture, URI = picture });
                if (body.Address != null)
                {
                    body.Address.Id = s.NextId();
                    body.Address.Status = AddressStatus.Current;
                    u.Addresses.Add(body.Address);
                }
                u.FavouriteCategories = (body.SelectedCategoriesId ?? new()).Distinct().Select(id => new FavouriteCategory { CategoryId = id }).ToList();
                return Api.Created(s.SignIn(u));
            }
        });

        user.MapPut("/Property/{id:guid}", (ServerState s, Guid id, string propertyName, string value, string type) => WithUser(s, id, u =>
        {
            var prop = typeof(User).GetProperties().FirstOrDefault(p => p.CanWrite && string.Equals(p.Name, propertyName, StringComparison.OrdinalIgnoreCase));
            if (prop == null) return Api.Error(500, $"Unknown property {propertyName}");
            var target = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
            prop.SetValue(u, target.IsEnum ? Enum.Parse(target, value, true)
                : target == typeof(Guid) ? Guid.Parse(value)
                : Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture));
            if (prop.Name == nameof(User.AccountStatus) && !u.IsActive)
                foreach (var t in s.Tokens.Where(t => t.Value.UserId == u.Id).Select(t => t.Key).ToList()) s.Tokens.Remove(t);
            return Api.Ok(u);
        }));

        user.MapPut("/CurrentAddress", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PutCurrentAddressRequest>(req);
            return WithUser(s, body.UserId, u =>
            {
                if (u.Addresses.All(a => a.Id != body.AddressId)) return Api.NotFound("Address");
                foreach (var a in u.Addresses) a.Status = a.Id == body.AddressId ? AddressStatus.Current : AddressStatus.NotCurrent;
                return Api.Ok(u.Addresses);
            });
        });

        user.MapPut("/Addresses", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PutAddressesRequest>(req);
            return WithUser(s, body.UserId, u =>
            {
                var addresses = body.Addresses ?? new();
                foreach (var a in addresses.Where(a => a.Id == 0 || u.Addresses.All(x => x.Id != a.Id))) a.Id = s.NextId();
                if (addresses.Count > 0 && addresses.Count(a => a.Status == AddressStatus.Current) != 1)
                {
                    var current = addresses.FirstOrDefault(a => a.Status == AddressStatus.Current) ?? addresses[0];
                    foreach (var a in addresses) a.Status = a == current ? AddressStatus.Current : AddressStatus.NotCurrent;
                }
                u.Addresses = addresses;
                return Api.Ok(new { Addresses = u.Addresses });
            });
        });

        user.MapPut("/CanDo", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PutCanDoRequest>(req);
            return WithUser(s, body.UserId, u =>
            {
                if (u.Type == UserType.User && body.UserType != UserType.User) u.Statistics.TotalTimeUserChangedToProvider++;
                u.Type = body.UserType;
                u.ServiceCanDo = (body.NewCanDoCatIds ?? new()).Distinct().Select(id => new CanDoService { ServiceCategoryId = id }).ToList();
                return Api.Ok(u);
            });
        });

        user.MapPost("/IdentityRequest", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PostIdenityReqRequest>(req);
            if (body.Picture1URI is not { Length: > 0 } || body.Picture2URI is not { Length: > 0 }) return Api.Error(500, "Two pictures are needed");
            var first = s.StoreFile(body.Picture1URI, "identity");
            var second = s.StoreFile(body.Picture2URI, "identity");
            return WithUser(s, body.UserId, u =>
            {
                u.IdentityStatus = IdentityStatus.InProcess;
                Console.WriteLine($"[identity] {u.Id} sent {first} and {second}");
                return Api.Created();
            });
        });

        user.MapGet("/Notifications/{id:guid}", (ServerState s, Guid id, string PageNumber, string PageSize) => WithUser(s, id, u =>
        {
            var (page, size) = (Math.Max(1, Api.Int(PageNumber)), Api.Int(PageSize) <= 0 ? 40 : Api.Int(PageSize));
            var ordered = u.Activities.OrderByDescending(a => a.CreatedDate).ToList();
            // The page is answered as it was, then counts as read.
            var result = Api.Ok(Api.Page(ordered, page, size));
            foreach (var a in ordered.Skip((page - 1) * size).Take(size)) a.IsReaded = true;
            return result;
        }));

        user.MapGet("/UnreadNotifications/{id:guid}", (ServerState s, Guid id) => WithUser(s, id, u => Api.Ok(u.Activities.Count(a => !a.IsReaded))));

        user.MapPost("/Call", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PostCallRequest>(req);
            lock (s.Sync)
            {
                var caller = s.FindUser(body.CalledByWhoId);
                var called = s.FindUser(body.CalledWhoUserId);
                if (called == null) return Api.NotFound("Provider");
                var call = new Call
                {
                    Id = s.NextId(), CallDate = body.CallDate == default ? DateTime.UtcNow : body.CallDate, CreatedDate = DateTime.UtcNow,
                    CalledByWhoId = body.CalledByWhoId, CalledWhoUserId = body.CalledWhoUserId,
                };
                s.Calls.Add(call);
                called.Statistics.TotalCalls++;
                s.AddActivity(called, ActivityFunctionType.Call, call.Id, body.CalledByWhoId, "New call", "Nouvel appel", "مكالمة جديدة",
                    $"{caller?.Name ?? "A visitor"} called you");
                return Api.Ok(new { call.Id, call.CallDate, call.CreatedDate, call.CalledByWhoId });
            }
        });

        user.MapGet("/RecentCalled/{id:guid}", (ServerState s, Guid id, string PageNumber, string PageSize) =>
        {
            lock (s.Sync)
                return Api.Ok(Api.Page(s.Calls.Where(c => c.CalledByWhoId == id).OrderByDescending(c => c.CallDate).Select(c =>
                {
                    var p = s.FindUser(c.CalledWhoUserId);
                    return new
                    {
                        c.Id, c.CallDate, c.CreatedDate, c.CalledWhoUserId, CalledWhoUserName = p?.Name, CalledWhoUserPhoneNumber = p?.PhoneNumber,
                        CalledWhoUserPicture = p?.ProfilePicture,
                    };
                }), Api.Int(PageNumber), Api.Int(PageSize)));
        });

        user.MapPut("/Call/MatchingStatus", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PutCallMatchingStatusRequest>(req);
            lock (s.Sync)
            {
                var call = s.Calls.FirstOrDefault(c => c.Id == body.Id);
                if (call == null) return Api.NotFound("Call");
                call.MatchingStatus = body.MatchingStatus;
                return Api.Ok(new { call.Id, call.MatchingStatus });
            }
        });

        user.MapPost("/ShareProfile", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<JsonElement>(req);
            lock (s.Sync) s.Shares.Add(body);
            return Api.Ok();
        });

        user.MapPost("/Report", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<JsonElement>(req);
            lock (s.Sync) s.Reports.Add(body);
            return Api.Created();
        });

        user.MapGet("/Favourites/{id:guid}", (ServerState s, Guid id) => WithUser(s, id, u => Api.Ok(Favourites(s, u))));

        user.MapPost("/Favourites", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<FavouriteProviderRequest>(req);
            return WithUser(s, body.UserId, u =>
            {
                if (s.FindUser(body.ProviderId) == null) return Api.NotFound("Provider");
                if (!u.FavouriteProviders.Contains(body.ProviderId)) u.FavouriteProviders.Add(body.ProviderId);
                return Api.Created(Favourites(s, u));
            });
        });

        user.MapDelete("/Favourites", (ServerState s, string userId, string providerId) => WithUser(s, Api.Id(userId), u =>
        {
            u.FavouriteProviders.Remove(Api.Id(providerId));
            return Api.Ok(Favourites(s, u));
        }));

        var rate = api.MapGroup("/api/Rate");

        rate.MapGet("/{id:int}", (ServerState s, int id) =>
        {
            lock (s.Sync)
            {
                var r = s.Rates.FirstOrDefault(x => x.Id == id);
                return r == null ? Api.NotFound("Rate") : Api.Ok(RateItem(s, r));
            }
        });

        rate.MapPost("", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PostRateRequest>(req);
            lock (s.Sync)
            {
                var provider = s.FindUser(body.RatedForId);
                if (provider == null || s.FindUser(body.RatedById) == null) return Api.NotFound("User");
                if (body.RatedById == body.RatedForId) return Api.Error(500, "A provider cannot rate himself");
                if (s.Rates.Any(r => r.RatedById == body.RatedById && r.RatedForId == body.RatedForId)) return Api.Error(500, "Already rated");
                var r = new Rate
                {
                    Id = s.NextId(), RatedById = body.RatedById, RatedForId = body.RatedForId, Description = body.Description, CreatedDate = DateTime.UtcNow,
                    ServiceQualityRate = body.ServiceQualityRate, PunctualityRate = body.PunctualityRate, PolitnessRate = body.PolitnessRate,
                    PriceQualityRate = body.PriceQualityRate,
                };
                s.Rates.Add(r);
                s.RecomputeRates(provider.Id);
                s.AddActivity(provider, ActivityFunctionType.ShowRate, r.Id, body.RatedById, "New rate", "Nouvelle note", "تقييم جديد",
                    $"{s.FindUser(body.RatedById)?.Name} rated you {r.FinalRate:0.#}/5");
                return Api.Created(RateItem(s, r));
            }
        });

        rate.MapPut("", async (ServerState s, HttpRequest req) =>
        {
            var body = await Api.Body<PutRateRequest>(req);
            lock (s.Sync)
            {
                var r = s.Rates.FirstOrDefault(x => x.Id == body.Id);
                if (r == null) return Api.NotFound("Rate");
                (r.ServiceQualityRate, r.PunctualityRate, r.PolitnessRate, r.PriceQualityRate, r.Description) =
                    (body.ServiceQualityRate, body.PunctualityRate, body.PolitnessRate, body.PriceQualityRate, body.Description);
                s.RecomputeRates(r.RatedForId);
                return Api.Ok(RateItem(s, r));
            }
        });

        rate.MapDelete("/{id:int}", (ServerState s, int id) =>
        {
            lock (s.Sync)
            {
                var r = s.Rates.FirstOrDefault(x => x.Id == id);
                if (r == null) return Api.NotFound("Rate");
                s.Rates.Remove(r);
                s.RecomputeRates(r.RatedForId);
                return Api.Ok();
            }
        });

        rate.MapGet("/IsRated", (ServerState s, string providerId, string userId) =>
        {
            lock (s.Sync)
                return Api.Ok(s.Rates.Any(r => r.RatedForId == Api.Id(providerId) && r.RatedById == Api.Id(userId)));
        });
    }

    /// <summary>Runs <paramref name="action"/> under the state lock on an existing user, else answers 500.</summary>
    public static IResult WithUser(ServerState s, Guid id, Func<User, IResult> action)
    {
        lock (s.Sync)
        {
            var u = s.FindUser(id);
            return u == null ? Api.NotFound("User") : action(u);
        }
    }

    public static object RateItem(ServerState s, Rate r)
    {
        var by = s.FindUser(r.RatedById);
        return new
        {
            r.Id, RatedId = r.RatedById, RatedName = by?.Name, RatedImageURI = by?.ProfilePicture, r.ServiceQualityRate, r.PunctualityRate,
            r.PolitnessRate, r.PriceQualityRate, r.FinalRate, r.Description, r.CreatedDate,
        };
    }

    static List<object> Favourites(ServerState s, User u) =>
        u.FavouriteProviders.Select(s.FindUser).Where(p => p != null && p.IsActive).Select(p => (object)new
        {
            ProviderId = p.Id, ProviderName = p.Name, ProviderPhoneNumber = p.PhoneNumber, ProviderProfilePicture = p.ProfilePicture,
            Rate = p.Statistics.FinalRate, p.Statistics.TotalRates, IsIdentityVerified = p.IdentityStatus == IdentityStatus.Confirmed,
            IsCertified = p.CertifiedStatus != 0,
        }).ToList();
}
