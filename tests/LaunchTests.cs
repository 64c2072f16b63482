/*
 * Checks what a launch of the phone does: the first run lays out and saves the default tiles, a
 * later run restores the saved layout, a rating prompt appears from the second run until it is
 * accepted, and tapping tiles opens their apps. Each Phone.Run call is one launch. Passing
 * freshInstall removes the isolated store first, so within a test a later run sees only what
 * earlier runs saved. Layout turns the live tile panel into plain tuples that can be compared
 * across runs.
 */
using System.IO.IsolatedStorage;
using System.Linq;
using WinPhone8;
using WinPhone8.Data;
using Xunit;

public class LaunchTests
{
    /// <summary>
    /// Returns one tuple per tile in the panel's child order: app id, the two values from
    /// getTilePosition (row, then column), and the tile size.
    /// </summary>
    private static (string, int, int, int)[] Layout()
    {
        return Phone.Panel.tilePanel.Children.Cast<WinPhone8.AppTile.BaseAppTile>().Select(t =>
        {
            var pos = Phone.Panel.getTilePosition(t);
            return (t.getTileData().appData.id, pos[0], pos[1], t.getTileSize());
        }).ToArray();
    }

    [Fact]
    public void FirstLaunchPinsTheDefaultTilesAndSavesThem()
    {
        // Empty input means no commands run, so only startup happens.
        Phone.Run("", freshInstall: true);

        // Triples are row, column and size, in child order; size 1 is small, 2 medium and 3 large.
        // For example, the medium tile at (1,0) covers two columns, so the next tile starts at
        // (1,2).
        var expected = new[]
        {
            (0, 0, 1), (0, 1, 1), (0, 2, 1), (0, 3, 1), (1, 0, 2), (1, 2, 1), (1, 3, 1), (2, 2, 1), (2, 3, 1), (3, 0, 3),
            (5, 0, 2), (5, 2, 1), (5, 3, 1), (6, 2, 2), (7, 0, 2), (8, 2, 1), (8, 3, 1), (9, 0, 1), (9, 1, 1),
        };
        Assert.Equal(expected, Layout().Select(t => (t.Item2, t.Item3, t.Item4)));
        // Tiles appear in the same order as the saved app list, one per app.
        Assert.Equal(Common.CONFIG_DATA.appList.Select(a => a.id), Layout().Select(t => t.Item1));
        Assert.True(IsolatedStorageFile.GetUserStoreForApplication().FileExists("/config.xml"));
    }

    [Fact]
    public void LaterLaunchRestoresTheSavedLayout()
    {
        // Swift Browser is made medium and moved; the next launch shows it where it was left.
        Phone.Run("hold tilePanel/tilePanel/5/background\nwait 800\ntap tilePanel/tilePanel/5/resizeBtn\nwait 200\n" +
                  "drag tilePanel/tilePanel/5/background -200 250\nwait 200\n", freshInstall: true);
        // Snapshot taken as tuples before the next run, because Layout reads the live panel.
        var saved = Layout();
        // One tap of the resize button turned the tile medium.
        Assert.Equal(TileData.MEDIUM_TILE, saved.Single(t => t.Item1 == AppData.SWIFT_BROWSER_APP_ID).Item4);

        // "cancel" dismisses the rating prompt that this second launch shows.
        Phone.Run("cancel\n");
        // Both sides are sorted, so only the set of positions must match, not the child order.
        Assert.Equal(saved.OrderBy(t => t), Layout().OrderBy(t => t));
    }

    [Fact]
    public void RatingIsAskedFromTheSecondLaunchUntilAccepted()
    {
        Assert.DoesNotContain("[MessageBox]", Phone.Run("", freshInstall: true));

        // Second launch: the prompt appears, and declining it starts no review task.
        var cancelled = Phone.Shown(Phone.Run("cancel\n"));
        Assert.StartsWith("[MessageBox] 评价此应用程序", cancelled[0]);
        Assert.DoesNotContain("[MarketplaceReviewTask]", cancelled);

        // Declining left the app unrated, so the third launch asks again; "ok" opens the review
        // task and sets userHasRatedApp.
        var accepted = Phone.Shown(Phone.Run("ok\n"));
        Assert.StartsWith("[MessageBox]", accepted[0]);
        Assert.Contains("[MarketplaceReviewTask]", accepted);
        Assert.True(Common.CONFIG_DATA.userHasRatedApp);

        // After acceptance, no later launch asks.
        Assert.DoesNotContain("[MessageBox]", Phone.Run(""));
    }

    [Fact]
    public void TappingATileOpensItsApp()
    {
        // Tile 0 opens a number chooser, and the next input line answers it: "Bob,555123" yields a
        // call, while an empty line yields none. Each "back" returns to the main page.
        var shown = Phone.Shown(Phone.Run(string.Join("\n",
            "tap tilePanel/tilePanel/0/background", "Bob,555123",
            "tap tilePanel/tilePanel/0/background", "",
            "tap tilePanel/tilePanel/1/background", "tap tilePanel/tilePanel/2/background",
            "tap tilePanel/tilePanel/14/background", "tap tilePanel/tilePanel/15/background",
            "tap tilePanel/tilePanel/11/background", "tap tilePanel/tilePanel/12/background",
            "tap tilePanel/tilePanel/3/background", "back", "tap tilePanel/tilePanel/8/background", "back", ""), freshInstall: true));

        // Launcher and navigation lines appear in tap order; tile 3 navigates to Settings and tile
        // 8 to Marketplace.
        Assert.Equal(new[]
        {
            "[Navigated] /MainPage.xaml",
            "[PhoneNumberChooserTask]", "[PhoneCallTask] PhoneNumber=555123 DisplayName=Bob",
            "[PhoneNumberChooserTask]",
            "[SmsComposeTask]", "[EmailComposeTask]", "[ShareStatusTask]",
            "[WebBrowserTask] Uri=http://www.windowsphone.com/en-SG/publishers/ExamplePublisher?appid=00000000-0000-0000-0000-000000000000&name=ExamplePublisher",
            "[MarketplaceDetailTask] ContentIdentifier=82a23635-5bd9-df11-a844-00237de2db9e",
            "[Navigated] /SettingsApp.xaml", "[Navigated] /MainPage.xaml",
            "[Navigated] /MarketplaceApp.xaml", "[Navigated] /MainPage.xaml",
        }, shown);
    }
}
