// Replacement of the app's backend server (not available here): /api/Auth, the OTP sign-in and phone change.
// The console stands in for the SMS gateway: each OTP is printed there. Errors are 400 with a MsgException.
namespace Server;

public static class AuthEndpoints
{
    public record ConfirmOTPRequest(string PhoneNumber, string CodeOTP, string AppleId, string Email);
    public record ConfirmChangePhoneNumebrOTPRequest(string PreviousPhoneNumber, string NewPhoneNumber, string CodeOTP);
    public record AuthPerAttributeRequest(string Attribute, AuthType AuthType);
    public record SignInByPreviousUserModelRequest(string PhoneNumber);
    public record RenewUserTokenRequest(Guid Id, string PhoneNumber, string OldToken);

    const string WrongSecret = "Unauthorized request";

    public static void Map(RouteGroupBuilder api)
    {
        var auth = api.MapGroup("/api/Auth");

        auth.MapGet("/RequestOTP", (HttpContext ctx, ServerState s, string PhoneNumber) =>
        {
            if (!Api.HasSecret(ctx, "RequestOTPSerect", "<REQUEST_OTP_HEADER_SECRET>")) return Api.Error(400, WrongSecret);
            if (ServerState.Digits(PhoneNumber).Length < 8) return Api.Error(400, "Invalid phone number");
            lock (s.Sync)
            {
                s.NewOtp(s.SignInOtps, PhoneNumber, "sign-in");
                return Api.Ok(s.FindByPhone(PhoneNumber) != null);
            }
        });

        auth.MapPost("/ConfirmOTP", async (HttpContext ctx, ServerState s) =>
        {
            if (!Api.HasSecret(ctx, "ConfirmOTPSerect", "<CONFIRM_OTP_HEADER_SECRET>")) return Api.Error(400, WrongSecret);
            var body = await Api.Body<ConfirmOTPRequest>(ctx.Request);
            lock (s.Sync)
            {
                if (!ServerState.TakeOtp(s.SignInOtps, body.PhoneNumber, body.CodeOTP)) return Api.Error(400, "Wrong or expired code");
                var user = s.FindByPhone(body.PhoneNumber);
                if (user != null)
                {
                    if (!string.IsNullOrWhiteSpace(body.AppleId)) user.AppelId = body.AppleId;
                    if (!string.IsNullOrWhiteSpace(body.Email)) user.Email = body.Email;
                    return Api.Ok(s.SignIn(user));
                }
                s.VerifiedPhones[ServerState.Digits(body.PhoneNumber)] = (body.AppleId, body.Email);
                return Api.Ok();
            }
        });

        auth.MapGet("/RequestChangePhoneNumberOTP", (HttpContext ctx, ServerState s, string PhoneNumber) =>
        {
            if (!Api.HasSecret(ctx, "RequestChangePhoneNumberOTPSecret", "<REQUEST_CHANGE_PHONE_NUMBER_OTP_SECRET>")) return Api.Error(400, WrongSecret);
            if (ServerState.Digits(PhoneNumber).Length < 8) return Api.Error(400, "Invalid phone number");
            lock (s.Sync)
            {
                if (s.FindByPhone(PhoneNumber) != null) return Api.Error(400, "User already exist!");
                s.NewOtp(s.ChangeNumberOtps, PhoneNumber, "phone change");
                return Api.Ok(true);
            }
        });

        auth.MapPost("/ConfirmChangePhoneNumberOTP", async (HttpContext ctx, ServerState s) =>
        {
            if (!Api.HasSecret(ctx, "ConfirmChangePhoneNumberOTPSecret", "<CONFIRM_CHANGE_PHONE_NUMBER_OTP_SECRET>")) return Api.Error(400, WrongSecret);
            var body = await Api.Body<ConfirmChangePhoneNumebrOTPRequest>(ctx.Request);
            lock (s.Sync)
            {
                var user = s.FindByPhone(body.PreviousPhoneNumber);
                if (user == null) return Api.Error(400, "User not found");
                if (s.FindByPhone(body.NewPhoneNumber) != null) return Api.Error(400, "User already exist!");
                if (!ServerState.TakeOtp(s.ChangeNumberOtps, body.NewPhoneNumber, body.CodeOTP)) return Api.Error(400, "Wrong or expired code");
                user.PhoneNumber = ServerState.Digits(body.NewPhoneNumber);
                return Api.Ok(user);
            }
        });

        auth.MapPost("/SignInPerAttribute", async (HttpContext ctx, ServerState s) =>
        {
            if (!Api.HasSecret(ctx, "AuthPerAttributeSecret", "<AUTH_PER_ATTRIBUTE_HEADER_SECRET>")) return Api.Error(400, WrongSecret);
            var body = await Api.Body<AuthPerAttributeRequest>(ctx.Request);
            if (string.IsNullOrWhiteSpace(body.Attribute)) return Api.Error(400, "Missing attribute");
            lock (s.Sync)
            {
                var user = s.Users.FirstOrDefault(u => u.IsActive && (body.AuthType == AuthType.Email
                    ? string.Equals(u.Email, body.Attribute, StringComparison.OrdinalIgnoreCase)
                    : u.AppelId == body.Attribute));
                return user == null ? Api.Error(404, "User not found") : Api.Ok(s.SignIn(user));
            }
        });

        auth.MapPost("/SignInByPreviousModel", async (HttpContext ctx, ServerState s) =>
        {
            if (!Api.HasSecret(ctx, "PreviousModelSecret", "<AUTH_PER_PREVIOUS_HEADER_SECRET>")) return Api.Error(400, WrongSecret);
            var body = await Api.Body<SignInByPreviousUserModelRequest>(ctx.Request);
            lock (s.Sync)
            {
                var user = s.FindByPhone(body.PhoneNumber);
                return user == null ? Api.Error(400, "User not found") : Api.Ok(s.SignIn(user));
            }
        });

        auth.MapGet("/LogOut", (ServerState s, string PhoneNumber) =>
        {
            lock (s.Sync)
            {
                var user = s.FindByPhone(PhoneNumber);
                if (user != null)
                    foreach (var t in s.Tokens.Where(t => t.Value.UserId == user.Id).Select(t => t.Key).ToList())
                        s.Tokens.Remove(t);
            }
            return Api.Ok();
        });

        auth.MapPost("/RenewToken", async (HttpContext ctx, ServerState s) =>
        {
            if (!Api.HasSecret(ctx, "RenewTokenSecret", "<RENEW_TOKEN_SECRET>")) return Api.Error(400, WrongSecret);
            var body = await Api.Body<RenewUserTokenRequest>(ctx.Request);
            lock (s.Sync)
            {
                var user = s.FindUser(body.Id);
                if (user == null || body.OldToken == null || !s.Tokens.TryGetValue(body.OldToken, out var old) || old.UserId != user.Id
                    || (!string.IsNullOrEmpty(body.PhoneNumber) && ServerState.Digits(body.PhoneNumber) != ServerState.Digits(user.PhoneNumber)))
                    return Api.Error(400, "Invalid token");
                s.Tokens.Remove(body.OldToken);
                var (token, expiry) = s.IssueToken(user);
                return Api.Ok(new { Token = token, ExpirationDate = expiry });
            }
        });
    }
}
