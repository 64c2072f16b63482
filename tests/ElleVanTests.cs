// Each public ElleVan helper on the stand-in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ElleVan;
using Xunit;

/// <summary>
/// Each fact calls the ElleVan helpers directly and checks their results. The facts that involve
/// timers, downloads or tilt first call Dispatcher.Install and then let work run with
/// Dispatcher.Run or PumpUntil.
/// </summary>
public class ElleVanTests
{
    /// <summary>
    /// Collects everything written through the trace listeners into Text. WriteLine appends a bare
    /// '\n', so the expected output strings use '\n' rather than the platform newline.
    /// </summary>
    private class Capture : TraceListener
    {
        public readonly StringBuilder Text = new StringBuilder();
        public override void Write(string message) { Text.Append(message); }
        public override void WriteLine(string message) { Text.Append(message).Append('\n'); }
    }

    /// <summary>
    /// Attaches a fresh capture only for the duration of action. The finally removes it even when
    /// action throws, so later writes are not collected into a stale listener.
    /// </summary>
    private static string DebugOutput(Action action)
    {
        var capture = new Capture();
        Trace.Listeners.Add(capture);
        try { action(); }
        finally { Trace.Listeners.Remove(capture); }
        return capture.Text.ToString();
    }

    /// <summary>
    /// Invokes the delegate held in UIElement's private instance field named eventName, as though
    /// the event had fired. GetField returns null for an unknown name, and the field is null until
    /// a handler is attached, so either case throws here.
    /// </summary>
    private static void Raise(UIElement ui, string eventName, EventArgs e)
    {
        var field = typeof(UIElement).GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic);
        ((Delegate)field.GetValue(ui)).DynamicInvoke(ui, e);
    }

    // Pumps the UI thread until done() holds, for at most five seconds.
    private static void PumpUntil(Func<bool> done)
    {
        // 100 rounds of Dispatcher.Run(50) give the time limit. done is checked before each round,
        // so the loop stops as soon as the condition holds.
        for (int i = 0; i < 100 && !done(); i++) Dispatcher.Run(50);
        // A timeout becomes a test failure here, instead of letting the caller read results that
        // were never set.
        Assert.True(done());
    }

    [Fact]
    public void ColoursParseAndRoundTripThroughHsl()
    {
        // An alpha of 0x80 survives parsing, and the second string shows that the leading '#' is
        // optional.
        Assert.Equal("#80FF0000", ColourUtil.hexStringToColor("#80FF0000").ToString());
        Assert.Equal("#FF1BA1E2", ColourUtil.hexStringToColor("FF1BA1E2").ToString());

        double h, s, l;
        // Each colour goes to HSL and back and must give the same hex string, covering a pure
        // primary, a pale tint and mid tones.
        foreach (var text in new[] { "#FF1BA1E2", "#FF4080C0", "#FFFF0000", "#FF33CC66", "#FFE0B0F0" })
        {
            ColourUtil.rgbToHsl(ColourUtil.hexStringToColor(text), out h, out s, out l);
            Assert.Equal(text, ColourUtil.hslToRgb(h, s, l).ToString());
        }
        // Gray and black have no hue or saturation, and the lightness of mid gray is 128/255.
        ColourUtil.rgbToHsl(ColourUtil.hexStringToColor("#FF808080"), out h, out s, out l);
        Assert.Equal((0.0, 0.0, 128 / 255.0), (h, s, l));
        ColourUtil.rgbToHsl(Colors.Black, out h, out s, out l);
        Assert.Equal((0.0, 0.0, 0.0), (h, s, l));
        // With zero saturation the hue is ignored and every channel is 0.6 × 255 = 153. With zero
        // lightness even full saturation gives black.
        var gray = ColourUtil.hslToRgb(0.7, 0, 0.6);
        Assert.True(gray.R == gray.G && gray.G == gray.B && gray.R == 153);
        Assert.Equal("#FF000000", ColourUtil.hslToRgb(0.7, 1, 0).ToString());

        // The App object is constructed before getPhoneAccentBrush is called, and the brush colour
        // is then compared with #FF1BA1E2.
        new WinPhone8.App();
        Assert.Equal("#FF1BA1E2", ColourUtil.getPhoneAccentBrush().Color.ToString());
    }

    /// <summary>
    /// Throws from its own frame, so this method sits on top of the stack trace that getStackTrace
    /// is checked against.
    /// </summary>
    private static void Fail() { throw new InvalidOperationException("inner"); }

    [Fact]
    public void DebugWritesValuesAndDumpsExceptions()
    {
        // Lists and arrays print one element per line, several arguments are joined on one line
        // with no separator, and a single value prints alone.
        var output = DebugOutput(() =>
        {
            DebugUtil.console(new List<string> { "a", "b" });
            DebugUtil.console(new[] { "c", "d" });
            DebugUtil.console("tile=", 3, " row=", 1);
            DebugUtil.console(42);
        });
        Assert.Equal("a\nb\nc\nd\ntile=3 row=1\n42\n", output);

        Exception inner = null;
        try { Fail(); } catch (Exception e) { inner = e; }
        // Each exception in the chain, outer first, is preceded by two newlines and a dashed rule
        // and followed by its message and stack trace. The outer one was never thrown, so only the
        // inner one contributes a trace.
        var dump = DebugUtil.getErrorDump(new Exception("outer", inner));
        Assert.Equal("\n\n------------\nouter\n\n\n------------\ninner\n" + inner.StackTrace, dump);
        // Frames are written as Type::Method, innermost first, with nothing between them.
        Assert.Equal("ElleVanTests::FailElleVanTests::DebugWritesValuesAndDumpsExceptions", DebugUtil.getStackTrace(inner));
    }

    [Fact]
    public void UiUtilManagesChildrenOfEachParentType()
    {
        // For multi-child parents, addChild without an index appends and index 0 inserts at the
        // front, so a ends up at index 1.
        foreach (var parent in new FrameworkElement[] { new ListBox(), new StackPanel() })
        {
            var a = new Border();
            var b = new TextBlock();
            parent.addChild(a);
            parent.addChild(b, 0);
            Assert.Equal(2, parent.numChildren());
            Assert.Equal(1, parent.indexOfChild(a));
            Assert.Same(b, parent.getChild(0));
            // Adding sets Parent. Both removeParent and removeChild detach the element, and
            // indexOfChild then gives -1.
            Assert.Same(parent, a.Parent);
            b.removeParent();
            parent.removeChild(a);
            Assert.Equal(0, parent.numChildren());
            Assert.Equal(-1, parent.indexOfChild(a));
            Assert.Null(a.Parent);
        }
        // For single-child parents, a second addChild replaces the first child, so the count stays
        // at 1 and a is no longer found. getChild past index 0 gives null.
        foreach (var parent in new FrameworkElement[] { new Border(), new ScrollViewer() })
        {
            var a = new Border();
            var b = new TextBlock();
            parent.addChild(a);
            parent.addChild(b);
            Assert.Equal(1, parent.numChildren());
            Assert.Equal(-1, parent.indexOfChild(a));
            Assert.Equal(0, parent.indexOfChild(b));
            Assert.Same(b, parent.getChild(0));
            Assert.Null(parent.getChild(1));
            // Passing an index to a single-child parent throws.
            Assert.Throws<Exception>(() => parent.addChild(a, 0));
            b.removeParent();
            Assert.Equal(0, parent.numChildren());
        }
        // Elements that cannot hold children throw on addChild and numChildren, and removeParent
        // throws for an element that has no parent.
        var other = new TextBlock();
        Assert.Throws<Exception>(() => other.addChild(new Border()));
        Assert.Throws<Exception>(() => other.numChildren());
        Assert.Throws<Exception>(() => new Border().removeParent());
    }

    [Fact]
    public void UiUtilSetsMarginsFindsChildrenAndListensToScrolling()
    {
        var near = new TextBlock();
        var list = new ListBox();
        var root = new Grid();
        // A TextBlock nested in the first branch comes before near in child order, yet near is
        // returned: a direct child wins over a deeper match in an earlier branch.
        root.addChild(new Border { Child = new StackPanel { Children = { new TextBlock() } } });
        root.addChild(near);
        root.addChild(new Border { Child = list });
        Assert.Same(near, root.findChildOfType<TextBlock>());
        // The element itself is never a match, only its descendants.
        Assert.Null(near.findChildOfType<TextBlock>());

        // No ScrollViewer was added by hand; the one found can only lie inside the ListBox.
        var viewer = root.findChildOfType<ScrollViewer>();
        Assert.NotNull(viewer);
        var offsets = new List<object>();
        // The listener receives each new vertical offset. Scrolling twice to 120 reports only
        // once, so an unchanged offset raises nothing.
        viewer.addScrollViewerScrollListener((d, e) => offsets.Add(e.NewValue));
        viewer.ScrollToVerticalOffset(120);
        viewer.ScrollToVerticalOffset(120);
        viewer.ScrollToVerticalOffset(40);
        Assert.Equal(new object[] { 120.0, 40.0 }, offsets);

        // setMargin changes only the sides it is given and keeps the rest. btm: 0 shows that a
        // zero is applied, not treated as absent.
        near.Margin = new Thickness(1, 2, 3, 4);
        near.setMargin(top: 8);
        near.setMargin(left: 5, btm: 0);
        Assert.Equal(new Thickness(5, 8, 3, 0), near.Margin);

        var box = new TextBox();
        box.Focus();
        Assert.True(box.isUiFocused());
        Assert.Same(box, UiUtil.getFocusedUi());
        Assert.False(new TextBox().isUiFocused());

        // Hiding collapses the element rather than only making it invisible.
        box.setVisible(false);
        Assert.Equal(Visibility.Collapsed, box.Visibility);
        Assert.False(box.isVisible());
        box.setVisible(true);
        Assert.True(box.isVisible());

        // setZIndex writes the Canvas.ZIndex attached property.
        box.setZIndex(3);
        Assert.Equal(3, Canvas.GetZIndex(box));
    }

    [Fact]
    public void TiltFollowsPressAndRelease()
    {
        Dispatcher.Install();
        var tile = new Border();
        tile.applyTiltEffect();
        var item = new Border();
        TiltEffectUtil.applyAppBarMenuItemTiltEffect(item);
        // The casts require applyTiltEffect to have given the tile a PlaneProjection and the
        // menu-item tilt to have given the item a TranslateTransform.
        var projection = (PlaneProjection)tile.Projection;
        var translate = (TranslateTransform)item.RenderTransform;

        // On a press the tile turns 5 about X and -15 about Y, and the menu item moves up 4. After
        // ManipulationCompleted all three values return to zero.
        foreach (var ui in new[] { tile, item }) Raise(ui, "MouseLeftButtonDown", new MouseButtonEventArgs());
        Dispatcher.Run(100);
        Assert.Equal((5.0, -15.0, -4.0), (projection.RotationX, projection.RotationY, translate.Y));

        foreach (var ui in new[] { tile, item }) Raise(ui, "ManipulationCompleted", new ManipulationCompletedEventArgs());
        Dispatcher.Run(100);
        Assert.Equal((0.0, 0.0, 0.0), (projection.RotationX, projection.RotationY, translate.Y));
    }

    [Fact]
    public void FilesAreSavedListedDeletedAndKeptAsXml()
    {
        const string dir = "ElleVanTests/"; // .NET's store takes no rooted search pattern
        var store = IsolatedStorageFile.GetUserStoreForApplication();
        // Files left from an earlier run are removed so the listing below is exact.
        if (store.DirectoryExists(dir)) foreach (var f in store.GetFileNames(dir + "*")) store.DeleteFile(dir + f);

        // Creating a directory that already exists still returns true.
        Assert.True(FileIoUtil.createDirectory(dir));
        Assert.True(FileIoUtil.createDirectory(dir));
        FileIoUtil.saveByteArray(new byte[] { 1, 2, 3 }, dir + "a.bin");
        // Saving again to the same name overwrites and truncates, so a.bin holds one byte
        // afterwards.
        FileIoUtil.saveByteArray(new byte[] { 4 }, dir + "a.bin");
        FileIoUtil.saveByteArray(new byte[] { 5 }, dir + "b.png");
        FileIoUtil.saveByteArray(new byte[] { 6 }, dir + "c");
        using (var stream = store.OpenFile(dir + "a.bin", FileMode.Open)) Assert.Equal(1, stream.Length);
        // Paths come back with the directory prefix, in no guaranteed order, so they are sorted.
        // Names with any extension, or with none, are listed. A missing directory gives null, not
        // an empty list.
        Assert.Equal(new[] { dir + "a.bin", dir + "b.png", dir + "c" }, FileIoUtil.getAllFilesInDirectory(dir).OrderBy(f => f));
        Assert.Null(FileIoUtil.getAllFilesInDirectory("/NoSuchFolder/"));

        Assert.True(FileIoUtil.fileExists(dir + "b.png"));
        // deleteFile is true only when a file was removed. deleteFiles skips missing names and
        // carries on with the rest.
        Assert.True(FileIoUtil.deleteFile(dir + "b.png"));
        Assert.False(FileIoUtil.deleteFile(dir + "b.png"));
        Assert.False(FileIoUtil.fileExists(dir + "b.png"));
        FileIoUtil.deleteFiles(new[] { dir + "a.bin", dir + "missing", dir + "c" });
        Assert.Empty(FileIoUtil.getAllFilesInDirectory(dir));

        // Saving twice overwrites the earlier list. Loading a missing or truncated file gives null
        // instead of throwing.
        Assert.True(FileIoUtil.saveObjAsXml(dir + "list.xml", new List<string> { "x", "y", "z" }));
        Assert.True(FileIoUtil.saveObjAsXml(dir + "list.xml", new List<string> { "w" }));
        Assert.Equal(new[] { "w" }, FileIoUtil.loadXmlAsObj(dir + "list.xml", new List<string>()));
        Assert.Null(FileIoUtil.loadXmlAsObj(dir + "missing.xml", new List<string>()));
        FileIoUtil.saveByteArray(Encoding.UTF8.GetBytes("<ArrayOfString><str"), dir + "broken.xml");
        Assert.Null(FileIoUtil.loadXmlAsObj(dir + "broken.xml", new List<string>()));
        FileIoUtil.deleteFiles(FileIoUtil.getAllFilesInDirectory(dir).ToArray());
        store.DeleteDirectory(dir);
    }

    [Fact]
    public void ImagesLoadFromContentAndStorageAndSaveAsJpgAndPng()
    {
        // Content paths are resolved against the app's files, and storage paths against isolated
        // storage; the icon is 62×62 either way.
        var content = ImageIoUtil.loadFromContent("/Images/phone-icon.png");
        Assert.Equal((62, 62), (content.PixelWidth, content.PixelHeight));

        FileIoUtil.saveByteArray(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Images/phone-icon.png")), "/evt.png");
        var stored = ImageIoUtil.loadFromIso("/evt.png");
        Assert.Equal((62, 62), (stored.PixelWidth, stored.PixelHeight));

        ImageIoUtil.saveAsJpg(stored, "/evt.jpg", 80);
        ImageIoUtil.saveAsPng(stored, "/evt2.png");
        var store = IsolatedStorageFile.GetUserStoreForApplication();
        // 0xFF starts every JPEG and 0x89 starts every PNG, so the first byte shows each file's
        // format.
        foreach (var (file, magic) in new[] { ("/evt.jpg", 0xFF), ("/evt2.png", 0x89) })
        {
            using (var stream = store.OpenFile(file, FileMode.Open)) Assert.Equal(magic, stream.ReadByte());
            var back = ImageIoUtil.loadFromIso(file);
            Assert.Equal((62, 62), (back.PixelWidth, back.PixelHeight));
        }
        FileIoUtil.deleteFiles(new[] { "/evt.png", "/evt.jpg", "/evt2.png" });
    }

    /// <summary>
    /// Port 0 lets the system pick a free port. The listener is stopped right away, so the test can
    /// bind that port itself.
    /// </summary>
    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// The callback must run on the calling thread, not on a network thread. PumpUntil keeps the
    /// dispatcher running until the callback has fired.
    /// </summary>
    private static byte[] Download(string address)
    {
        var ui = Thread.CurrentThread;
        Thread calledOn = null;
        byte[] result = null;
        FileDownloadUtil.download(new Uri(address), bytes => { calledOn = Thread.CurrentThread; result = bytes; });
        PumpUntil(() => calledOn != null);
        Assert.Same(ui, calledOn);
        return result;
    }

    [Fact]
    public void DownloadGivesTheBytesOrNullOnError()
    {
        Dispatcher.Install();
        // 150000 bytes of the pattern i × 7 (wrapping at 256), so any missing or reordered chunk
        // shows up as a mismatch.
        var body = Enumerable.Range(0, 150000).Select(i => (byte)(i * 7)).ToArray();
        var address = "http://127.0.0.1:" + FreePort() + "/";
        using (var http = new HttpListener())
        {
            http.Prefixes.Add(address);
            http.Start();
            // Answers just one request, with the whole body under any path below the prefix.
            http.BeginGetContext(ar =>
            {
                var context = http.EndGetContext(ar);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }, null);
            Assert.Equal(body, Download(address + "icon"));
        }
        // Nothing listens on a freshly freed port, so the connection fails and the callback
        // receives null.
        Assert.Null(Download("http://127.0.0.1:" + FreePort() + "/icon"));
    }

    [Fact]
    public void NavigationCarriesTheQueryAndGoesBack()
    {
        // An empty script starts the app and leaves its first page current.
        Phone.Run("");
        var main = NavigationUtil.getCurrPage();
        // Query values are URL-decoded (%20 becomes a space), and a missing key gives null. After
        // goBack, the parameters come from the main page, which has none.
        NavigationUtil.goTo("/SettingsApp.xaml?x=1&name=a%20b");
        Assert.IsType<WinPhone8.SettingsApp>(NavigationUtil.getCurrPage());
        Assert.Equal(("1", "a b", null), (NavigationUtil.getParameter("x"), NavigationUtil.getParameter("name"), NavigationUtil.getParameter("y")));
        NavigationUtil.goBack();
        Assert.Same(main, NavigationUtil.getCurrPage());
        Assert.Null(NavigationUtil.getParameter("x"));
    }

    [Fact]
    public void TimerRunsItsActionOnTheUiThreadAfterTheDelay()
    {
        Dispatcher.Install();
        var clock = Stopwatch.StartNew();
        Thread ranOn = null;
        long ranAt = 0;
        // The delay is in milliseconds. The upper bound leaves room for a slow machine, while the
        // lower bound proves the delay was waited out.
        TimerUtil.Perform(() => { ranOn = Thread.CurrentThread; ranAt = clock.ElapsedMilliseconds; }, 150);
        PumpUntil(() => ranOn != null);
        Assert.Same(Thread.CurrentThread, ranOn);
        Assert.InRange(ranAt, 150, 4000);
    }

    [Fact]
    public void DatesStringsMathAndFonts()
    {
        // 10:30 at +02:00 becomes 08:30 with Kind Utc, and dateTimeToRFC writes it back with a Z
        // suffix.
        var utc = DateTimeUtil.strToUtcDateTime("2013-05-01T10:30:00+02:00");
        Assert.Equal((DateTimeKind.Utc, new DateTime(2013, 5, 1, 8, 30, 0)), (utc.Kind, utc));
        Assert.Equal("2013-05-01T08:30:00Z", DateTimeUtil.dateTimeToRFC(utc));

        // Values of any type are joined with the separator. One value gets no separator, and no
        // values give an empty string.
        Assert.Equal("a, 1, c", StringUtil.concat(", ", "a", 1, 'c'));
        Assert.Equal("a", StringUtil.concat(", ", "a"));
        Assert.Equal("", StringUtil.concat(", "));

        // range clamps its first argument into the given bounds. With the bounds reversed (10, 0),
        // 5 gives 10.
        Assert.Equal(new[] { 5.0, 0, 10, 10 }, new[] { MathUtil.range(5, 0, 10), MathUtil.range(-1, 0, 10), MathUtil.range(11, 0, 10), MathUtil.range(5, 10, 0) });

        // Clearing before any font was asked for finds no table yet.
        typeof(FontUtil).GetField("fontTable", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        FontUtil.clearFonts();
        // Fonts are cached per name, so the same name returns the same object, and Source keeps
        // the name that was asked for.
        Assert.Same(FontUtil.getFont("Segoe WP"), FontUtil.getFont("Segoe WP"));
        Assert.Equal("Segoe WP Light", FontUtil.getFont("Segoe WP Light").Source);
        Assert.NotSame(FontUtil.getFont("Segoe WP"), FontUtil.getFont("Segoe WP Light"));
    }
}
