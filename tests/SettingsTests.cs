/*
 * Checks that a colour picked in Settings becomes the accent of every tile, is written to
 * config.xml and is restored on later launches, and that a config with no accent element gets the
 * default. Colours collects the distinct colour strings of all tiles, so a one-element result
 * means every tile shares that colour.
 */
using System.Linq;
using System.Windows.Media;
using System.Windows.Shapes;
using WinPhone8;
using WinPhone8.AppTile;
using WinPhone8.Data;
using Xunit;

public class SettingsTests
{
    private static string[] Colours()
    {
        // The person tile's colour comes from its hub tile background; every other tile's colour
        // comes from its background rectangle fill.
        return Phone.Panel.tilePanel.Children.Cast<BaseAppTile>().Select(t => t.getTileData().appData.id == AppData.PERSON_APP_ID
            ? ((SolidColorBrush)Phone.Part<Microsoft.Phone.Controls.HubTile>(t, "hubTile").Background).Color.ToString()
            : ((SolidColorBrush)Phone.Part<Rectangle>(t, "background").Fill).Color.ToString()).Distinct().ToArray();
    }

    [Fact]
    public void PickedColourBecomesEveryTilesAccentAndIsKept()
    {
        // A first launch, so the next run is a second launch and shows the rating prompt that
        // "cancel" dismisses.
        Phone.Run("", freshInstall: true);
        // One rating prompt: going back shows the same MainPage, not a new one.
        var output = Phone.Shown(Phone.Run("cancel\ntap tilePanel/tilePanel/3/background\ntap 0/1\n"));
        Assert.Equal(new[] { "[MessageBox] 评价此应用程序: 如果你喜欢这个程序，请给它的评分!", "[Navigated] /MainPage.xaml",
            "[Navigated] /SettingsApp.xaml", "[Navigated] /MainPage.xaml" }, output);
        // "tap 0/1" picked this colour, and every tile now shows it.
        Assert.Equal(new[] { "#FFE51400" }, Colours());
        Assert.Contains("<accentColour>#FFE51400</accentColour>", Config());

        // A different pick; the following plain launch shows it was kept.
        Phone.Run("cancel\ntap tilePanel/tilePanel/3/background\ntap 0/2\n");
        Phone.Run("cancel\n");
        Assert.Equal(new[] { "#FF339933" }, Colours());
        Assert.Equal("#FF339933", Common.CONFIG_DATA.accentColour);

        // A saved config without an accent of its own shows the default accent, opaque.
        var config = Config();
        // FileMode.Create truncates the file, so the config is rewritten without its accentColour
        // element.
        using (var store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
        using (var writer = new System.IO.StreamWriter(store.OpenFile("/config.xml", System.IO.FileMode.Create)))
            writer.Write(System.Text.RegularExpressions.Regex.Replace(config, "<accentColour>.*</accentColour>", ""));
        Phone.Run("cancel\n");
        // The default accent, with full alpha.
        Assert.Equal(new[] { "#FF1BA1E2" }, Colours());
    }

    /// <summary>
    /// Returns the whole saved config.xml as text.
    /// </summary>
    private static string Config()
    {
        using (var store = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
        using (var reader = new System.IO.StreamReader(store.OpenFile("/config.xml", System.IO.FileMode.Open)))
            return reader.ReadToEnd();
    }
}
