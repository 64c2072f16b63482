// Stands in for the retired store catalog server. It serves the apps of catalog.xml: a search
// (GET /v3.2/en-US/apps/?...&q=TERM, apps whose title contains TERM, any case) as an Atom feed
// written without whitespace between elements, and each app's icon (GET /v3.2/en-US/image/IMAGEID).
// Requests come through a proxy setting in absolute form (GET http://catalog.zune.net/...): routing
// looks at the path only.
using System.Xml.Linq;

namespace Catalog
{
    public static class Server
    {
        private static readonly XNamespace A = "http://www.w3.org/2005/Atom";

        /// <summary>Builds the server, starts it on the given URL and returns it (it runs until stopped).</summary>
        public static WebApplication Start(string url)
        {
            var dir = AppContext.BaseDirectory;
            var apps = XDocument.Load(Path.Combine(dir, "catalog.xml")).Root.Elements("app").ToList();
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            app.MapGet("/v3.2/en-US/apps/", (string q) => Results.Text(Feed(apps.Where(a =>
                ((string)a.Attribute("title")).Contains(q ?? "", StringComparison.OrdinalIgnoreCase))),
                "application/atom+xml; charset=utf-8"));
            app.MapGet("/v3.2/en-US/image/{id}", (string id) =>
            {
                var icon = (string)apps.FirstOrDefault(a => (string)a.Attribute("image") == id)?.Attribute("icon");
                return icon == null ? Results.NotFound() : Results.File(Path.Combine(dir, "icons", icon), "image/png");
            });
            app.Start();
            return app;
        }

        private static string Feed(IEnumerable<XElement> apps)
        {
            var feed = new XElement(A + "feed", new XAttribute(XNamespace.Xmlns + "a", A),
                new XElement(A + "title", "Search results"), new XElement(A + "id", "urn:uuid:" + Guid.Empty),
                apps.Select(a => new XElement(A + "entry",
                    new XElement(A + "title", (string)a.Attribute("title")),
                    new XElement(A + "id", "urn:uuid:" + (string)a.Attribute("id")),
                    new XElement("publisher", new XElement("id", (string)a.Attribute("publisher")),
                        new XElement("name", (string)a.Attribute("publisher"))),
                    new XElement("image", new XElement("id", "urn:uuid:" + (string)a.Attribute("image"))))));
            return feed.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>dotnet run --project stubs/Catalog --urls http://127.0.0.1:PORT</summary>
        public static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--urls");
            var url = i >= 0 && i + 1 < args.Length ? args[i + 1] : "http://127.0.0.1:5050";
            var app = Start(url);
            Console.WriteLine("Catalog server listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }
    }
}
