// Replacement of the app's backend server (not available here): its whole state, kept in memory and
// seeded from seed.json beside it. The enums are written on the wire by member name; their order is
// the one of the app's own enums (the client sends them as numbers).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Server;

public enum ResponseResult { Success, Failure }
public enum AuthType { Email, AppleId }
public enum UserType { None, User, Provider, Company }
public enum AddressStatus { Current, NotCurrent }
public enum AddressType { None, Home, Work, Other }
public enum PictureType { ProfilePicture, Gallery }
public enum IdentityStatus { NotConfirmed, InProcess, Confirmed }
public enum ProfileConfStatus { None, NotConfirmed, InProcess, Confirmed }
public enum UserYearExperience { Unknown, OneToThreeYear, ThreeToFiveYear, PlusFiveYear, PlustTenYear }
public enum SubscriptionStatus { Trial, Active, Expired }
public enum PublicationStatus { None, Pending, Accepted, Refused, Banned }
public enum PaymentStatus { Success, Pending, Cancelled }
public enum InitPaymentRequestType { Done, Cancelled }
public enum CategoryType { Father, Children }
public enum GovernorateType { Governorate, Municipality }
public enum DocumentType { None, Terms, Privacy, About, Help_FAQ }
public enum MatchingStatus { NotMatchedYet, Matched }
public enum ActivityFunctionType { Call, NewClientDemand, ShowRate }
public enum BannerType { HomePage }
public enum UpdateOsType { Android, IOS }
public enum GettingListState { Regular, News }

// ---- seeded reference data (property names as the client's DTOs) ----
public record ServiceCategory
{
    public int Id { get; init; }
    public string Name { get; init; }
    public string Name_AR { get; init; }
    public string Name_FR { get; init; }
    public string CoverName { get; init; }
    public string CoverName_AR { get; init; }
    public string CoverName_FR { get; init; }
    public string IconURI { get; init; }
    public int Priority { get; init; }
    public string CoverURI { get; init; }
    public CategoryType Type { get; init; }
    public int? ParentId { get; init; }
}

public record Governorate
{
    public int Id { get; init; }
    public string Name { get; init; }
    public string Name_AR { get; init; }
    public string Name_FR { get; init; }
    public double Latidude { get; init; }
    public double Longtidude { get; init; }
    public GovernorateType Type { get; init; }
    public int? GovernorateId { get; init; }
}

public record AppDocument
{
    public Guid Id { get; init; }
    public DocumentType Type { get; init; }
    public int Status { get; init; }
    public int ContryCode { get; init; }
    public string Description { get; init; }
    public string Description_AR { get; init; }
    public string Description_FR { get; init; }
    public DateTime CreatedDate { get; init; }
    public DateTime UpdatedDate { get; init; }
}

public record CoinPackOffer
{
    public int Id { get; init; }
    public string PackName { get; init; }
    public double PackPriceDT { get; init; }
    public int TotalCoin { get; init; }
    public string ImageURI { get; init; }
    public DateTime CreatedDate { get; init; }
    public DateTime UpdatedDate { get; init; }
}

public record SubscriptionOffer
{
    public int Id { get; init; }
    public string PackName { get; init; }
    public string PackName_AR { get; init; }
    public string PackName_FR { get; init; }
    public int PackPeriodPerMonth { get; init; }
    public double PriceDTPerMonth { get; init; }
    public double TotalPrice { get; init; }
    public bool IsVisible { get; init; }
    public DateTime CreatedDate { get; init; }
    public DateTime UpdatedDate { get; init; }
}

public record TransactionType
{
    public int Id { get; init; }
    /// <summary>The TransactionTypeEnum member name the app puts in the route.</summary>
    public string Key { get; init; }
    public string Name { get; init; }
    public string Name_FR { get; init; }
    public string Name_AR { get; init; }
    public string Description { get; init; }
    public string Description_FR { get; init; }
    public string Description_AR { get; init; }
    public int CoinAmount { get; init; }
    public int TotalToValidateCondition { get; init; }
    public int RelatedType { get; init; }
    public int RelatedTypeId { get; init; }
    public DateTime CreatedDate { get; init; }
    public DateTime UpdatedDate { get; init; }
}

public record SalesAgent
{
    public Guid Id { get; init; }
    public string AgentTitle { get; init; }
    public string AgentTitle_FR { get; init; }
    public string AgentTitle_AR { get; init; }
    public string AgentPhoneNumber { get; init; }
    public string AgentPicture { get; init; }
    public bool IsVisible { get; init; }
    public DateTime CreatedDate { get; init; }
    public DateTime UpdatedDate { get; init; }
}

public class Banner
{
    public Guid Id { get; set; }
    public string OwnerName { get; set; }
    public string PromoURI { get; set; }
    public int TotalView { get; set; }
    public int TotalClicked { get; set; }
    public BannerType BannerType { get; set; }
    public int TargetTypeId { get; set; }
    public string ImageUri { get; set; }
    [JsonIgnore] public int TotalImprition { get; set; }
    [JsonIgnore] public int TotalSwiped { get; set; }
}

public class AppUpdate
{
    public Guid Id { get; set; }
    public UpdateOsType UpdateOS { get; set; }
    public int BuildNumber { get; set; }
    public string Version { get; set; }
    public bool IsForced { get; set; }
    public DateTime UploadedDate { get; set; }
    public DateTime ForceUpdateDate { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime UpdatedDate { get; set; }
}

public class Settings
{
    public bool BannersEnabled { get; set; }
    public List<AppUpdate> AppUpdates { get; set; } = new();
}

public class Seed
{
    public Dictionary<string, string> Files { get; set; } = new();
    public List<ServiceCategory> Categories { get; set; } = new();
    public List<Governorate> Governorates { get; set; } = new();
    public List<AppDocument> Documents { get; set; } = new();
    public List<CoinPackOffer> CoinPackOffers { get; set; } = new();
    public List<SubscriptionOffer> SubscriptionOffers { get; set; } = new();
    public List<TransactionType> TransactionTypes { get; set; } = new();
    public List<SalesAgent> SalesAgents { get; set; } = new();
    public List<Banner> Banners { get; set; } = new();
    public Settings Settings { get; set; } = new();
    public List<OrangePromoCode> OrangePromoCodes { get; set; } = new();
}

/// <summary>A code Orange hands its customers (My Orange app): good until ExpiresOn, for one account.</summary>
public record OrangePromoCode(string Code, DateTime ExpiresOn);

// ---- accounts (the User shape of the client, never with a null collection or sub-object) ----
public class Address
{
    public int Id { get; set; }
    public AddressStatus Status { get; set; }
    public AddressType Type { get; set; }
    public string FullAddress { get; set; }
    public string Country { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}

public class ProviderStat
{
    public double FinalRate { get; set; }
    public int TotalCalls { get; set; }
    public int TotalComments { get; set; }
    public int TotalRates { get; set; }
    public int TotalVisitProfile { get; set; }
    public int TotalMessages { get; set; }
    public int TotalTransactions { get; set; }
    public int TotalTimeUserChangedToProvider { get; set; }
    public int TotalTimeProviderChangedToUser { get; set; }
    public int TotelScore { get; set; }
    public double ProfileTrustabilityPerPercent { get; set; }
    public double ProfileCompletedPerPercent { get; set; }
}

public class Picture
{
    public int Id { get; set; }
    public PictureType Type { get; set; }
    public string URI { get; set; }
    public int Order { get; set; }
}

public class CanDoService { public int ServiceCategoryId { get; set; } }
public class FavouriteCategory { public int CategoryId { get; set; } }
public class SkillsKeyWord { public int Id { get; set; } public string KeyWord { get; set; } }

public class Activity
{
    public int Id { get; set; }
    public string IconURI { get; set; }
    public string Title { get; set; }
    public string Title_AR { get; set; }
    public string Title_FR { get; set; }
    public string Description { get; set; }
    public string Description_AR { get; set; }
    public string Description_FR { get; set; }
    public int DesignType { get; set; }
    public int ActivityType { get; set; }
    public ActivityFunctionType FunctionType { get; set; }
    public bool IsReaded { get; set; }
    public DateTime CreatedDate { get; set; }
    public int FuntionTargetId { get; set; }
    public Guid FunctionUserId { get; set; }
}

public class Wallet
{
    public int Id { get; set; }
    public int TotalCoins { get; set; }
    public DateTime ExperationDate { get; set; }
}

public class UserSubscription
{
    public DateTime StartDate { get; set; }
    public SubscriptionStatus Status { get; set; }
    public DateTime ExpirationDay { get; set; }
}

public class User
{
    public Guid Id { get; set; }
    public string PhoneNumber { get; set; }
    public string AppelId { get; set; }
    public string FingerPrintId { get; set; }
    public string Email { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public DateTime? Birthday { get; set; }
    public DateTime? JoinedV2Date { get; set; }
    public string SkillsDescription { get; set; }
    public string Certafication { get; set; }
    public UserYearExperience YearExperience { get; set; }
    /// <summary>Gender and CertifiedStatus have no member named by the client: kept as the number it sends.</summary>
    public int Gender { get; set; }
    public UserType Type { get; set; }
    public IdentityStatus IdentityStatus { get; set; }
    public int CertifiedStatus { get; set; }
    public ProfileConfStatus ProfileConfStatus { get; set; }
    public List<Address> Addresses { get; set; } = new();
    public ProviderStat Statistics { get; set; } = new();
    public bool IsOrangeUser { get; set; }
    public List<Picture> Pictures { get; set; } = new();
    public List<CanDoService> ServiceCanDo { get; set; } = new();
    public List<FavouriteCategory> FavouriteCategories { get; set; } = new();
    public List<Activity> Activities { get; set; } = new();
    public List<SkillsKeyWord> SkillsKeyWords { get; set; } = new();
    public Wallet Wallet { get; set; } = new();
    public UserSubscription SubscriptionStatus { get; set; } = new();

    [JsonIgnore] public DateTime CreatedDate { get; set; }
    [JsonIgnore] public string AccountStatus { get; set; } = "Active";
    [JsonIgnore] public List<Guid> FavouriteProviders { get; } = new();
    [JsonIgnore] public List<WalletTransaction> Transactions { get; } = new();
    [JsonIgnore] public bool IsActive => AccountStatus != "Deactivated";
    [JsonIgnore] public string Name => $"{FirstName} {LastName}".Trim();
    [JsonIgnore] public string ProfilePicture => Pictures.FirstOrDefault(p => p.Type == PictureType.ProfilePicture)?.URI;
    [JsonIgnore] public Address CurrentAddress => Addresses.FirstOrDefault(a => a.Status == AddressStatus.Current) ?? Addresses.FirstOrDefault();
}

public class WalletTransaction
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Name_FR { get; set; }
    public string Name_AR { get; set; }
    public int CoinAmount { get; set; }
    public DateTime TransactionDate { get; set; }
    public bool IsDeposit { get; set; }
    public string TransactionDescription { get; set; }
    public string TransactionDescription_AR { get; set; }
    public string TransactionDescription_FR { get; set; }
}

// ---- everything else the server records ----
public class Otp { public string Code; public DateTime Expiry; }
public class IssuedToken { public Guid UserId; public DateTime Expiry; }

public class Call
{
    public int Id; public DateTime CallDate; public DateTime CreatedDate; public Guid CalledByWhoId; public Guid CalledWhoUserId;
    public MatchingStatus MatchingStatus;
}

public class Rate
{
    public int Id; public Guid RatedById; public Guid RatedForId; public string Description; public DateTime CreatedDate;
    public double ServiceQualityRate, PunctualityRate, PolitnessRate, PriceQualityRate;
    public double FinalRate => (ServiceQualityRate + PunctualityRate + PolitnessRate + PriceQualityRate) / 4;
}

public class StoredPicture { public int Id { get; set; } public string URI { get; set; } public int Order { get; set; } public DateTime CreatedDate { get; set; } }

public class Demand
{
    public int Id; public Guid UserId; public string Description; public string FullAddress; public double AddressLatitude, AddressLongitude;
    public int CategoryId; public List<StoredPicture> Pictures = new(); public int TotalView; public bool IsVisible = true;
    public PublicationStatus Status = PublicationStatus.Accepted; public DateTime CreatedDate;
}

public class Promo
{
    public int Id; public Guid UserId; public string PromoName; public double RegularPrice, Price; public string Description; public string FullAddress;
    public double AddressLatitude, AddressLongitude; public int CategoryId; public List<StoredPicture> Pictures = new(); public int TotalView;
    public bool IsVisible = true; public PublicationStatus Status = PublicationStatus.Accepted; public DateTime CreatedDate, UpdatedDate;
}

/// <summary>A coin pack or subscription payment. The billing service alone decides whether it is paid:
/// here only <see cref="ServerState.MarkPaymentPaid"/> (called by a test) does.</summary>
public class Payment
{
    public int Id; public bool IsSubscription; public Guid UserId; public int OfferId; public DateTime Date;
    public bool Paid; public bool Settled; public bool Cancelled;
}

public class ChatMessage
{
    public Guid Id { get; set; }
    public Guid SenderId { get; set; }
    public Guid RecverId { get; set; }
    /// <summary>The client's own MessageType number, relayed unchanged.</summary>
    public int ContentType { get; set; }
    public string Content { get; set; }
    public bool IsReaded { get; set; }
    public DateTime ReadedDateTime { get; set; }
    public bool IsRemoved { get; set; }
    public DateTime SendedDateTime { get; set; }
    public byte[] Image { get; set; }
}

public class ChatRoom
{
    public Guid Id; public DateTime CreatedDate;
    public Guid User1Id; public string User1Name, User1Picture, User1PhoneNumber;
    public Guid User2Id; public string User2Name, User2Picture, User2PhoneNumber;
    public List<ChatMessage> Messages = new();
}

public class ServerState
{
    public static readonly JsonSerializerOptions Json = new()
    {
        PropertyNamingPolicy = null,
        PropertyNameCaseInsensitive = true,
        NumberHandling = JsonNumberHandling.AllowReadingFromString,
        Converters = { new JsonStringEnumConverter() },
        Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    /// <summary>Every reader and writer of the state takes this lock.</summary>
    public readonly object Sync = new();
    public readonly Seed Seed;
    readonly Dictionary<string, (byte[] Bytes, string Type)> files = new();
    readonly byte[] tokenKey = RandomNumberGenerator.GetBytes(32);
    int sequence = 1000;

    public readonly List<User> Users = new();
    public readonly Dictionary<string, Otp> SignInOtps = new();
    public readonly Dictionary<string, Otp> ChangeNumberOtps = new();
    /// <summary>Phones whose OTP was confirmed but that have no account yet, with the AppleId and Email given then.</summary>
    public readonly Dictionary<string, (string AppleId, string Email)> VerifiedPhones = new();
    public readonly Dictionary<string, IssuedToken> Tokens = new();
    public readonly List<Call> Calls = new();
    public readonly List<Rate> Rates = new();
    public readonly List<JsonElement> Reports = new();
    public readonly List<JsonElement> Shares = new();
    public readonly List<JsonElement> ContactUsMessages = new();
    /// <summary>Orange codes already taken, with the account that took each.</summary>
    public readonly Dictionary<string, Guid> OrangeCodeUsers = new(StringComparer.OrdinalIgnoreCase);
    public readonly List<Demand> Demands = new();
    public readonly HashSet<(Guid ProviderId, int DemandId)> Unlocks = new();
    public readonly List<Promo> Promos = new();
    public readonly List<Payment> Payments = new();
    public readonly List<ChatRoom> ChatRooms = new();
    public readonly Dictionary<(int CategoryId, DateTime Day), int> CategoryClicks = new();
    public readonly List<AppDocument> Documents;
    public readonly GetBannersState BannersState;

    /// <summary>Where this server is reached (scheme://host/v2), set from each request; relative URIs are made absolute against it.</summary>
    public string BaseUrl { get; set; } = "http://127.0.0.1:5080/v2";

    public ServerState(string seedPath = null)
    {
        seedPath ??= Path.Combine(AppContext.BaseDirectory, "seed.json");
        Seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), Json);
        var start = DateTime.UtcNow;
        foreach (var f in Seed.Files)
            files[f.Key] = (Convert.FromBase64String(f.Value), ContentTypeOf(f.Key));
        Documents = Seed.Documents.Select(d => d with { CreatedDate = start, UpdatedDate = start }).ToList();
        Seed.CoinPackOffers = Seed.CoinPackOffers.Select(o => o with { CreatedDate = start, UpdatedDate = start }).ToList();
        Seed.SubscriptionOffers = Seed.SubscriptionOffers.Select(o => o with { CreatedDate = start, UpdatedDate = start }).ToList();
        Seed.TransactionTypes = Seed.TransactionTypes.Select(t => t with { CreatedDate = start, UpdatedDate = start }).ToList();
        Seed.SalesAgents = Seed.SalesAgents.Select(a => a with { CreatedDate = start, UpdatedDate = start }).ToList();
        foreach (var u in Seed.Settings.AppUpdates)
        {
            u.Id = Guid.NewGuid();
            u.UploadedDate = u.CreatedDate = u.UpdatedDate = start;
            u.ForceUpdateDate = start.AddYears(1);
        }
        BannersState = new GetBannersState { Id = Guid.NewGuid(), IsEnable = Seed.Settings.BannersEnabled, Date = start };
    }

    public int NextId() => Interlocked.Increment(ref sequence);

    /// <summary>Test hook (no HTTP route reaches it): the billing service reports payment <paramref name="paymentId"/> as paid.
    /// The app's own "Init ... Done" call then settles it. Returns false for an unknown id.</summary>
    public bool MarkPaymentPaid(int paymentId)
    {
        lock (Sync)
        {
            var p = Payments.FirstOrDefault(x => x.Id == paymentId);
            if (p == null) return false;
            p.Paid = true;
            return true;
        }
    }

    // ---- files (pictures sent by the app, seeded icons) ----
    public string StoreFile(byte[] bytes, string hint = "picture")
    {
        var name = $"{hint}-{Guid.NewGuid():N}{ExtensionOf(bytes)}";
        lock (Sync) files[name] = (bytes, ContentTypeOf(name));
        return Url("files/" + name);
    }

    public bool TryGetFile(string name, out byte[] bytes, out string type)
    {
        lock (Sync)
        {
            var found = files.TryGetValue(name, out var f);
            (bytes, type) = f;
            return found;
        }
    }

    /// <summary>Makes a seed-relative URI ("files/x.png") absolute; absolute URIs pass unchanged.</summary>
    public string Url(string uri) =>
        string.IsNullOrEmpty(uri) || uri.Contains("://") ? uri : $"{BaseUrl.TrimEnd('/')}/{uri.TrimStart('/')}";

    static string ExtensionOf(byte[] b) =>
        b.Length > 3 && b[0] == 0x89 && b[1] == 'P' ? ".png" : b.Length > 3 && b[0] == 'G' && b[1] == 'I' ? ".gif" : ".jpg";

    static string ContentTypeOf(string name) => Path.GetExtension(name) switch
    {
        ".png" => "image/png", ".gif" => "image/gif", ".svg" => "image/svg+xml", _ => "image/jpeg",
    };

    // ---- accounts and tokens ----
    public static string Digits(string phone) => new string((phone ?? "").Where(char.IsDigit).ToArray());

    public User FindUser(Guid id) => Users.FirstOrDefault(u => u.Id == id);
    public User FindByPhone(string phone)
    {
        var d = Digits(phone);
        return d.Length == 0 ? null : Users.FirstOrDefault(u => u.IsActive && Digits(u.PhoneNumber) == d);
    }

    /// <summary>A new random 4-digit code; the console stands in for the SMS gateway.</summary>
    public string NewOtp(Dictionary<string, Otp> store, string phone, string purpose)
    {
        var code = RandomNumberGenerator.GetInt32(0, 10000).ToString("D4");
        store[Digits(phone)] = new Otp { Code = code, Expiry = DateTime.UtcNow.AddMinutes(10) };
        Console.WriteLine($"[SMS] to {Digits(phone)}: your {purpose} code is {code}");
        return code;
    }

    public static bool TakeOtp(Dictionary<string, Otp> store, string phone, string code)
    {
        var key = Digits(phone);
        if (!store.TryGetValue(key, out var otp) || otp.Expiry < DateTime.UtcNow || otp.Code != (code ?? "").Trim())
            return false;
        store.Remove(key);
        return true;
    }

    /// <summary>Issues a signed JWT (HS256) whose exp claim is the returned ExpirationDate.</summary>
    public (string Token, DateTime ExpirationDate) IssueToken(User user)
    {
        var expiry = DateTime.UtcNow.AddDays(30);
        static string B64(byte[] b) => Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        var header = B64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
        var payload = B64(JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object>
        {
            ["sub"] = user.Id, ["phone_number"] = user.PhoneNumber, ["jti"] = Guid.NewGuid(),
            ["iat"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ["exp"] = new DateTimeOffset(expiry).ToUnixTimeSeconds(),
        }));
        var signature = B64(HMACSHA256.HashData(tokenKey, Encoding.ASCII.GetBytes($"{header}.{payload}")));
        var token = $"{header}.{payload}.{signature}";
        Tokens[token] = new IssuedToken { UserId = user.Id, Expiry = expiry };
        return (token, expiry);
    }

    public object SignIn(User user)
    {
        var (token, expiry) = IssueToken(user);
        return new { User = user, AccessToken = new { Token = token, ExpirationDate = expiry } };
    }

    /// <summary>A new account: Type User, trial subscription, empty wallet.</summary>
    public User NewUser(string phone)
    {
        var now = DateTime.UtcNow;
        var user = new User
        {
            Id = Guid.NewGuid(), PhoneNumber = Digits(phone), Type = UserType.User, CreatedDate = now, JoinedV2Date = now,
            IdentityStatus = IdentityStatus.NotConfirmed, ProfileConfStatus = ProfileConfStatus.NotConfirmed,
            Wallet = new Wallet { Id = NextId(), TotalCoins = 0, ExperationDate = now },
            SubscriptionStatus = new UserSubscription { StartDate = now, Status = SubscriptionStatus.Trial, ExpirationDay = now },
        };
        Users.Add(user);
        return user;
    }

    public void AddActivity(User to, ActivityFunctionType type, int targetId, Guid fromUserId, string title, string titleFr, string titleAr, string description)
    {
        to.Activities.Add(new Activity
        {
            Id = NextId(), IconURI = Url(FindUser(fromUserId)?.ProfilePicture), Title = title, Title_FR = titleFr, Title_AR = titleAr,
            Description = description, Description_FR = description, Description_AR = description, FunctionType = type,
            CreatedDate = DateTime.UtcNow, FuntionTargetId = targetId, FunctionUserId = fromUserId,
        });
    }

    /// <summary>Recomputes a provider's rate statistics from the stored rates.</summary>
    public void RecomputeRates(Guid providerId)
    {
        var user = FindUser(providerId);
        if (user == null) return;
        var rates = Rates.Where(r => r.RatedForId == providerId).ToList();
        user.Statistics.TotalRates = rates.Count;
        user.Statistics.TotalComments = rates.Count(r => !string.IsNullOrWhiteSpace(r.Description));
        user.Statistics.FinalRate = rates.Count == 0 ? 0 : Math.Round(rates.Average(r => r.FinalRate), 2);
    }

    public static double DistanceKm(double lat1, double lon1, double lat2, double lon2)
    {
        double R(double d) => d * Math.PI / 180;
        var a = Math.Pow(Math.Sin(R(lat2 - lat1) / 2), 2) + Math.Cos(R(lat1)) * Math.Cos(R(lat2)) * Math.Pow(Math.Sin(R(lon2 - lon1) / 2), 2);
        return 6371 * 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
    }
}

public class GetBannersState { public Guid Id { get; set; } public bool IsEnable { get; set; } public DateTime Date { get; set; } }
