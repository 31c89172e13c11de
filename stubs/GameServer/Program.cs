// Stand-in for the game's server: listens on 127.0.0.1 only, HTTPS with the certificate that install-cert.sh made.
// POST .../<command>.cgi: the commands (Api); GET /assets/AssetManagement.bytes and /assets/<bundle>.bundle: the asset
// files (Assets); GET /text/<id>: the pages clienttext and the progress web view point at; /ws: the multi-battle WebSocket (MultiBattle).
// Usage: dotnet run --project stubs/GameServer -- [--port 5443] [--bundles DIR] [--events 3,5]
using System.Net;
using System.Reflection;
using System.Text;

public static class GameServer
{
	public static int Main(string[] args)
	{
		int port = 5443;
		string bundles = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port") port = int.Parse(args[i + 1]);
			else if (args[i] == "--bundles") bundles = args[i + 1];
			else if (args[i] == "--events") Events = args[i + 1].Split(',').Where(e => e != "").Select(int.Parse).ToArray();
		}
		WebApplication app = Start(port, bundles);
		if (app == null) return 1;
		app.WaitForShutdown();
		return 0;
	}

	// The event types running (EventInfo.Type: 5 by default; e.g. 1,3 or 4).
	public static int[] Events { get { return Api.Events; } set { Api.Events = value; } }

	// Starts the server on 127.0.0.1:port (0: a free port) and returns it running; null without a certificate.
	public static WebApplication Start(int port, string bundles = null)
	{
		bundles = bundles ?? typeof(Api).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "BundlesDir").Value;
		string pfx = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "bcr-gameserver", "server.pfx");
		if (!File.Exists(pfx)) { Console.Error.WriteLine("No certificate at " + pfx + ": run stubs/GameServer/install-cert.sh first."); return null; }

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
		app.Start();
		Console.WriteLine("listening on " + app.Urls.First());
		return app;
	}
}
