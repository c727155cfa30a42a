// Stand-in for the game's server (the real one is not rebuilt); all state is in memory and seeded at start.
// It answers the six scripts CGIctr posts to (login.php, name.php, netbattle.php, ranking.php, bugreport.php,
// info.php) at ANY host, matched by the last path segment, so the game reaches it through
// http_proxy=http://127.0.0.1:PORT with its fixed absolute URL. Every reply is JSON with "id"
// (0 ok, 2 banned, 3 limited, 99 error). Errors (bad baseid/basep, bad session code, bad parameters) are sent
// with an HTTP error status (403/400/404) and body {"id":99}, so the client sees a failed request (ERROR),
// as it would from a real server refusing it, instead of an OK reply that lacks the keys it reads.
// Start: dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:8080 [--baseid X --basep Y]
// Admin (for tests and people): GET /admin/state, POST /admin/reply, POST /admin/ban.
using System.Text.Json;
using GameServer;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

// baseid/basep are compared with what CGIctr sends (its gameID/gamePass); both can be set with --baseid/--basep.
var store = new Store(app.Configuration["baseid"] ?? "YOUR_GAME_ID",
                      app.Configuration["basep"] ?? "YOUR_GAME_PASSWORD");

app.MapGet("/admin/state", (HttpContext ctx) => Send(ctx, store.AdminState()));
app.MapPost("/admin/reply", async (HttpContext ctx) => await Send(ctx, store.AdminReply(await ReadForm(ctx))));
app.MapPost("/admin/ban", async (HttpContext ctx) => await Send(ctx, store.AdminBan(await ReadForm(ctx))));

// The game's scripts: any host, any directory; dispatched on the last path segment (login.php, ...).
app.MapPost("{**path}", async (HttpContext ctx) =>
{
    string path = ctx.Request.Path.Value ?? "";
    string script = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
    Form form = await ReadForm(ctx);
    Reply reply = store.Handle(script, form);
    Console.WriteLine($"{ctx.Request.Host}{path} mode={form["mode"]} userid={form["userid"]} -> {reply.Status} id={reply.Id}");
    await Send(ctx, reply);
});

app.Run();

static async Task<Form> ReadForm(HttpContext ctx)
{
    var f = new Form();
    if (!ctx.Request.HasFormContentType) return f;   // WWWForm sends x-www-form-urlencoded; multipart is read too
    try
    {
        foreach (var kv in await ctx.Request.ReadFormAsync()) f.Values[kv.Key] = kv.Value.ToString();
    }
    catch (InvalidDataException) { }                 // malformed body: treated as an empty form (rejected later)
    return f;
}

static Task Send(HttpContext ctx, Reply r)
{
    ctx.Response.StatusCode = r.Status;
    ctx.Response.ContentType = "application/json; charset=utf-8";
    // The default encoder writes non-ASCII as \uXXXX, so the reply is plain ASCII whatever decoding the client uses.
    return ctx.Response.WriteAsync(JsonSerializer.Serialize(r.Body));
}

namespace GameServer
{
    /// <summary>The posted fields; a missing field reads as "".</summary>
    public sealed class Form
    {
        public readonly Dictionary<string, string> Values = new();
        public string this[string key] => Values.TryGetValue(key, out var v) ? v : "";
        public bool Has(string key) => Values.ContainsKey(key);
        public bool Int(string key, out int v) => int.TryParse(this[key].Trim(), out v);
    }

    /// <summary>An HTTP status and a JSON body (a dictionary whose first key is "id", or any object for admin).</summary>
    public sealed record Reply(int Status, object Body)
    {
        public object Id => Body is Dictionary<string, object> d && d.TryGetValue("id", out var id) ? id : "-";
        public static Reply Ok(int id = 0, params (string key, object value)[] more)
        {
            var d = new Dictionary<string, object> { ["id"] = id };
            foreach (var (k, v) in more) d[k] = v;
            return new Reply(200, d);
        }
        public static Reply Error(int status) => new(status, new Dictionary<string, object> { ["id"] = 99 });
    }
}
