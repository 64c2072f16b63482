// Marketplace search and install through the device, against the catalog stand-in (stubs/Catalog)
// started here on a free loopback port; the app's catalog addresses reach it through the web proxy.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using WinPhone8;
using WinPhone8.AppTile;
using WinPhone8.Data;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test, so each test gets its own catalog server. The
/// constructor routes web requests to that server through the default proxy, and Dispose restores
/// the old proxy and stops the server.
/// </summary>
public class MarketplaceTests : IDisposable
{
    /// <summary>
    /// Script step the tests use to open the marketplace from the start screen.
    /// </summary>
    const string Open = "tap tilePanel/tilePanel/8/background\n";
    readonly IWebProxy oldProxy = WebRequest.DefaultWebProxy;
    /// <summary>
    /// Port 0 lets the server take any free port. The real one is read back from server.Urls in the
    /// constructor.
    /// </summary>
    readonly Microsoft.AspNetCore.Builder.WebApplication server = Catalog.Server.Start("http://127.0.0.1:0");

    public MarketplaceTests() { UseProxy(new Uri(server.Urls.First()).Port); }

    public void Dispose()
    {
        WebRequest.DefaultWebProxy = oldProxy;
        server.StopAsync().Wait();
    }

    static void UseProxy(int port) { WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port); }
    /// <summary>
    /// Types the term, presses Enter and waits three seconds for the results to arrive.
    /// </summary>
    static string Search(string term) { return "type searchBox " + term + "\nkey searchBox Enter\nwait 3000\n"; }
    static object Content { get { return ((App)Application.Current).RootFrame.Content; } }
    /// <summary>
    /// Keeps only the trimmed message-box lines of a run's output, in order, so the dialogs shown
    /// can be compared as a list.
    /// </summary>
    static string[] Boxes(string output) { return output.Split('\n').Where(l => l.StartsWith("[MessageBox]")).Select(l => l.Trim()).ToArray(); }
    /// <summary>
    /// Reads a public string field by reflection, since the entry type behind Tag is not used by
    /// name here.
    /// </summary>
    static string Field(object o, string name) { return (string)o.GetType().GetField(name).GetValue(o); }

    [Fact]
    public void SearchListsTheMatchingEntriesOfTheFeedAndIgnoresAnEmptyBox()
    {
        // The list stays as it was after Enter on an emptied box: no new search cleared it.
        var output = Phone.Run(Open + Search("WEATHER") + "type searchBox\nkey searchBox Enter\nwait 500\n", freshInstall: true);

        // No dialog appeared at all, including after the empty search.
        Assert.Empty(Boxes(output));
        var expected = new[]
        {
            ("Weather Now", "Sky Labs", "1c24b14c-8fc2-4ba4-b5dc-ce298223edab", "e32818d2-748f-49cd-acc4-bffe730ff8d5", 40, 40),
            ("Weather Radar", "Storm Works", "1669fbd1-9faf-4785-aad4-b2597f3ebee9", "23fa981b-6db3-4cb3-b1cc-4b423c340a46", 50, 30),
        };
        // Each row is a Grid with the icon, name and publisher, and its Tag holds the entry. The
        // pixel sizes prove each icon was actually downloaded from the address built from appIcon.
        var actual = ((MarketplaceApp)Content).listBox.Items.Cast<Grid>().Select(grid =>
        {
            var icon = (BitmapImage)((Image)grid.Children[0]).Source;
            Assert.Equal(Common.getMarketplaceImageUrl(Field(grid.Tag, "appIcon")), icon.UriSource);
            return (((TextBlock)grid.Children[1]).Text, ((TextBlock)grid.Children[2]).Text,
                Field(grid.Tag, "id"), Field(grid.Tag, "appIcon"), icon.PixelWidth, icon.PixelHeight);
        });
        Assert.Equal(expected, actual);
    }

    [Fact]
    public void SearchSaysWhenNothingMatchesOrTheCatalogIsUnreachable()
    {
        var output = Phone.Run(Open + Search("zzz") + "ok\n", freshInstall: true);
        Assert.Equal(new[] { "[MessageBox] No apps found. Try another search term" }, Boxes(output));

        // The proxy is pointed at a port whose listener is closed at once, so the request fails.
        // The error dialog appears and the list stays empty.
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        UseProxy(((IPEndPoint)closed.LocalEndpoint).Port);
        closed.Stop();
        output = Phone.Run(Open + Search("weather") + "ok\n", freshInstall: true);
        Assert.StartsWith("[MessageBox] An error has occured. Please try again.", Boxes(output).Single());
        Assert.Empty(((MarketplaceApp)Content).listBox.Items);
    }

    [Fact]
    public void InstallSavesTheIconAndPinsAMediumTileOnceAndSaysWhenTheDownloadFails()
    {
        const string id = "1669fbd1-9faf-4785-aad4-b2597f3ebee9", ghost = "68570230-1d16-4d3c-b753-074a33ea684f";
        // Installs the first radar result, taps it again to get the already-installed dialog, then
        // tries the ghost entry, whose icon download fails, and finally goes back to the main
        // page.
        var output = Phone.Run(Open + Search("radar") + "tap listBox/0\nwait 2000\nok\ntap listBox/0\nok\n"
            + Search("ghost") + "tap listBox/0\nwait 2000\nok\nback\n", freshInstall: true);

        Assert.Equal(new[] { "[MessageBox] App installed! Press back to see it.", "[MessageBox] App is already installed",
            "[MessageBox] Could not install app. Please try again." }, Boxes(output));
        var store = IsolatedStorageFile.GetUserStoreForApplication();
        var saved = new MemoryStream();
        // The icon is stored byte for byte under /Apps/<id>.png. The failed install leaves neither
        // a file nor a list entry, while the successful one is also written to config.xml.
        using (var file = store.OpenFile("/Apps/" + id + ".png", FileMode.Open)) file.CopyTo(saved);
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "icons", "weather-radar.png")), saved.ToArray());
        Assert.False(store.FileExists("/Apps/" + ghost + ".png"));
        Assert.Single(Common.CONFIG_DATA.appList, a => a.id == id);
        Assert.DoesNotContain(Common.CONFIG_DATA.appList, a => a.id == ghost);
        using (var config = new StreamReader(store.OpenFile("/config.xml", FileMode.Open)))
            Assert.Contains(id, config.ReadToEnd());

        Assert.Same(MainPage.self, Content);
        // Exactly one tile exists for the app, at medium size, and its image is the 50×30 icon.
        var tile = MainPage.self.tilePanel.tilePanel.Children.OfType<StandardAppTile>().Single(t => t.getTileData().appData.id == id);
        Assert.Equal(TileData.MEDIUM_TILE, tile.getTileSize());
        var bitmap = (BitmapImage)tile.tileImg.Source;
        Assert.Equal((50, 30), (bitmap.PixelWidth, bitmap.PixelHeight));
    }
}
