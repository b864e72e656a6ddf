// Replacement of the app's backend server (not available here): the REST API that the app calls, under the
// path base /v2 (BaseConfig.CurrentVersion) and the chat hub at /v2/hubs/chat, computing every answer from the
// in-memory ServerState. Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
using System.Text.Json;
using Microsoft.AspNetCore.Http.Json;

namespace Server;

public static class ServerApp
{
    public static async Task Main(string[] args) => await Build(args).RunAsync();

    /// <summary>Builds the server for the given command-line arguments (e.g. "--urls", "http://127.0.0.1:0"),
    /// on <paramref name="state"/> or a fresh state seeded from seed.json. Tests call StartAsync on it and read Urls.</summary>
    public static WebApplication Build(string[] args, ServerState state = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
        builder.Services.AddSingleton(state ?? new ServerState());
        builder.Services.Configure<JsonOptions>(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.PropertyNameCaseInsensitive = true;
            o.SerializerOptions.NumberHandling = ServerState.Json.NumberHandling;
            o.SerializerOptions.Converters.Add(new System.Text.Json.Serialization.JsonStringEnumConverter());
        });
        builder.Services.Configure<RouteHandlerOptions>(o => o.ThrowOnBadRequest = true);
        // Images travel whole inside one hub message.
        builder.Services.AddSignalR(o => o.MaximumReceiveMessageSize = 64 * 1024 * 1024);

        var app = builder.Build();
        var s = app.Services.GetRequiredService<ServerState>();
        app.Use(async (ctx, next) =>
        {
            s.BaseUrl = $"{ctx.Request.Scheme}://{ctx.Request.Host}/v2";
            try { await next(ctx); }
            catch (Exception ex) when (!ctx.Response.HasStarted)
            {
                // HTTP 200 always: the real code goes in the envelope (400 for the auth calls, 500 elsewhere).
                var auth = ctx.Request.Path.StartsWithSegments("/v2/api/Auth", StringComparison.OrdinalIgnoreCase);
                ctx.Response.Clear();
                await Api.Error(auth ? 400 : 500, ex.Message).ExecuteAsync(ctx);
            }
        });

        var api = app.MapGroup("/v2");
        AppEndpoints.Map(api);
        AuthEndpoints.Map(api);
        UserEndpoints.Map(api);
        PromoEndpoints.Map(api);
        MarketEndpoints.Map(api);
        ChatEndpoints.Map(api);
        api.MapHub<ChatHub>("/hubs/chat");
        return app;
    }
}

/// <summary>The response envelope of the client's Response.cs and the helpers every endpoint group shares.</summary>
public static class Api
{
    /// <summary>Serialized at once, so the answer is a snapshot of the state taken under its lock.</summary>
    public static IResult Ok(object obj = null, int code = 200) =>
        Results.Text(JsonSerializer.Serialize(new { Result = ResponseResult.Success, Status = new { Code = code, Message = code == 201 ? "Created" : "OK" }, Object = obj }, ServerState.Json), "application/json");

    public static IResult Created(object obj = null) => Ok(obj, 201);

    /// <summary>The client reads an error by Status.Code and never checks its Result, which is sent as a number so that
    /// only the member name Success has to match on the client.</summary>
    public static IResult Error(int code, string message) =>
        Results.Text(JsonSerializer.Serialize(new { Result = (int)ResponseResult.Failure, Status = new { Code = code, Message = message }, MsgException = message }, ServerState.Json), "application/json");

    public static IResult NotFound(string what) => Error(500, $"{what} not found");

    public static object Page<T>(IEnumerable<T> items, int pageNumber, int pageSize)
    {
        var all = items.ToList();
        pageNumber = pageNumber <= 0 ? 1 : pageNumber;
        pageSize = pageSize <= 0 ? 20 : pageSize;
        var totalPages = (all.Count + pageSize - 1) / pageSize;
        return new
        {
            Data = all.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList(),
            CurrentPage = pageNumber, PageSize = pageSize, TotalRecords = all.Count, TotalPages = totalPages,
            HasNextPage = pageNumber < totalPages, HasPreviousPage = pageNumber > 1,
        };
    }

    /// <summary>A double from the query, written with '.' or with the device culture's ','.</summary>
    public static double Number(string value) =>
        double.TryParse((value ?? "").Trim().Replace(',', '.'), System.Globalization.NumberStyles.Float,
            System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : 0;

    public static Guid Id(string value) => Guid.TryParse(value, out var g) ? g : Guid.Empty;

    public static int Int(string value) => int.TryParse(value, out var i) ? i : 0;

    /// <summary>Reads a JSON body with the server's options.</summary>
    public static async Task<T> Body<T>(HttpRequest request) =>
        await JsonSerializer.DeserializeAsync<T>(request.Body, ServerState.Json) ?? throw new BadHttpRequestException("Empty body");

    /// <summary>An auth secret header: the expected value comes from configuration "Secrets:{name}", by default the
    /// client's HeaderConfig value; any of several comma-separated values may match.</summary>
    public static bool HasSecret(HttpContext ctx, string name, string defaultValue)
    {
        var expected = ctx.RequestServices.GetRequiredService<IConfiguration>()[$"Secrets:{name}"] ?? defaultValue;
        return ctx.Request.Headers[name].SelectMany(v => (v ?? "").Split(',')).Any(v => v.Trim() == expected);
    }
}
