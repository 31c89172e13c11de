// Stand-in for the game's server: listens on 127.0.0.1 only, HTTPS with the certificate that install-cert.sh made.
// POST .../<command>.cgi: the commands (Api); GET /assets/AssetManagement.bytes and /assets/<bundle>.bundle: the asset
// files (Assets); GET /text/<id>: the pages clienttext points at; /ws: the multi-battle WebSocket (MultiBattle).
// Usage: dotnet run --project stubs/GameServer -- [--port 5443] [--bundles DIR]
using System.Net;
using System.Reflection;
using System.Text;

int port = 5443;
string bundles = typeof(Api).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "BundlesDir").Value;
for (int i = 0; i + 1 < args.Length; i += 2)
{
	if (args[i] == "--port") port = int.Parse(args[i + 1]);
	else if (args[i] == "--bundles") bundles = args[i + 1];
}
string pfx = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "bcr-gameserver", "server.pfx");
if (!File.Exists(pfx)) { Console.Error.WriteLine("No certificate at " + pfx + ": run stubs/GameServer/install-cert.sh first."); return 1; }

Master.Data = new Assets(Path.GetFullPath(bundles));
Store.AddNpcs();
MultiBattle.Start();
Console.WriteLine("bundles " + Path.GetFullPath(bundles) + ": " + string.Join(", ", Master.Data.Bundles.Keys) + " (asset_ver " + Master.Data.Version + ")");

var builder = WebApplication.CreateSlimBuilder();
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port, l => l.UseHttps(pfx)));
var app = builder.Build();
app.UseWebSockets();
app.Map("/ws", MultiBattle.Accept);
app.MapGet("/assets/{file}", (string file) =>
{
	byte[] data;
	if (file == "AssetManagement.bytes") return Results.Bytes(Master.Data.Catalogue, "application/octet-stream");
	if (file.EndsWith(".bundle") && Master.Data.Bundles.TryGetValue(file.Substring(0, file.Length - 7), out data)) return Results.Bytes(data, "application/json");
	return Results.NotFound();
});
app.MapGet("/text/{id}", (string id) => Results.Content("<html><body><p>Stand-in server page " + WebUtility.HtmlEncode(id) + ".</p></body></html>", "text/html", Encoding.UTF8));
app.MapPost("/{**path}", Api.Handle);
Console.WriteLine("listening on https://127.0.0.1:" + port + "/");
app.Run();
return 0;
