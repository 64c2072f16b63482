/*
 * Drives the tile panel through Phone.Run input: hold to enter reorder mode, taps to focus or
 * leave it, drags, resizes, unpinning, live tile flips, and the placement rules of pinTile and
 * setTilePosition. A test's later runs continue from what earlier runs saved unless freshInstall
 * is passed, and they start with "cancel" to dismiss the rating prompt those launches show. Pos
 * returns [row, column], and Shows reads a named part's visibility.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ElleVan;
using WinPhone8;
using WinPhone8.AppTile;
using WinPhone8.Data;
using Xunit;

public class TileTests
{
    private static int[] Pos(BaseAppTile tile) { return Phone.Panel.getTilePosition(tile); }

    private static Visibility Shows(BaseAppTile tile, string part) { return Phone.Part<FrameworkElement>(tile, part).Visibility; }

    [Fact]
    public void HoldEntersReorderModeAndTapsFocusOrLeaveIt()
    {
        // Swift Browser (a store app) is held; Settings (built in) is focused next.
        Phone.Run("hold tilePanel/tilePanel/5/background\nwait 2000\n", freshInstall: true);
        // The held tile stays opaque and shows its unpin and resize buttons.
        var held = Phone.Tile(5);
        Assert.Equal(1.0, held.Opacity);
        Assert.Equal(Visibility.Visible, Shows(held, "unpinBtn"));
        Assert.Equal(Visibility.Visible, Shows(held, "resizeBtn"));
        var others = Phone.Panel.tilePanel.Children.Cast<BaseAppTile>().Where(t => t != held).ToList();
        // Every other tile is dimmed to half opacity, and at least one has a nonzero translation.
        Assert.All(others, t => Assert.Equal(0.5, t.Opacity));
        Assert.Contains(others, t => Phone.Part<UIElement>(t, "LayoutRoot").getTranslateX() != 0 || Phone.Part<UIElement>(t, "LayoutRoot").getTranslateY() != 0);

        // A tap on another tile while in reorder mode moves focus: Settings becomes opaque, the
        // held tile dims, and the built-in app gets no unpin button.
        Phone.Run("cancel\nhold tilePanel/tilePanel/5/background\nwait 800\ntap tilePanel/tilePanel/3/background\n");
        Assert.Equal(0.5, Phone.Tile(5).Opacity);
        Assert.Equal(1.0, Phone.Tile(3).Opacity);
        Assert.Equal(Visibility.Collapsed, Shows(Phone.Tile(3), "unpinBtn"));

        // Tapping the focused tile again leaves reorder mode, so all tiles are opaque and its
        // resize button is hidden.
        Phone.Run("cancel\nhold tilePanel/tilePanel/5/background\nwait 800\ntap tilePanel/tilePanel/5/background\nwait 200\n");
        Assert.All(Phone.Panel.tilePanel.Children.Cast<BaseAppTile>(), t => Assert.Equal(1.0, t.Opacity));
        Assert.Equal(Visibility.Collapsed, Shows(Phone.Tile(5), "resizeBtn"));

        // Tapping the empty panel leaves reorder mode, so the next tile tap opens Settings.
        var output = Phone.Run("cancel\nhold tilePanel/tilePanel/5/background\nwait 800\ntap tilePanel/tilePanel\ntap tilePanel/tilePanel/3/background\n");
        Assert.All(Phone.Panel.tilePanel.Children.Cast<BaseAppTile>(), t => Assert.Equal(1.0, t.Opacity));
        Assert.Contains("[Navigated] /SettingsApp.xaml", output);
    }

    [Fact]
    public void DraggedTileDropsIntoTheNearestCellOrSnapsBack()
    {
        // The drag of (-336, -560) drops the games tile into (0,0); the phone tile that held that
        // cell is pushed to (1,0), and the translation resets after the drop.
        Phone.Run("hold tilePanel/tilePanel/12/background\nwait 800\ndrag tilePanel/tilePanel/12/background -336 -560\nwait 200\n", freshInstall: true);
        var games = Phone.Tile(AppData.XBOX_APP_ID);
        Assert.Equal(new[] { 0, 0 }, Pos(games));
        Assert.Equal(new[] { 1, 0 }, Pos(Phone.Tile(AppData.PHONE_APP_ID)));
        Assert.Equal(0.0, games.getTranslateX());

        // The new position survives a relaunch.
        Phone.Run("cancel\n");
        Assert.Equal(new[] { 0, 0 }, Pos(Phone.Tile(AppData.XBOX_APP_ID)));

        Phone.Run("cancel\nhold tilePanel/tilePanel/1/background\nwait 800\ndrag tilePanel/tilePanel/1/background -300 40\nwait 200\n");
        var messaging = Phone.Tile(AppData.MSG_APP_ID);
        // Messaging ends in cell (1,1), and its translation there is 112 on each axis, one cell's
        // pitch per row and column.
        Assert.Equal(new[] { 1, 1 }, Pos(messaging));
        Assert.Equal(new[] { 112.0, 112.0 }, new[] { messaging.getTranslateX(), messaging.getTranslateY() });

        // Dragged past the right edge, a small tile stops half over it and drops into the last column.
        Phone.Run("hold tilePanel/tilePanel/1/background\nwait 800\ndrag tilePanel/tilePanel/1/background 400 0\nwait 200\n", freshInstall: true);
        Assert.Equal(new[] { 0, 3 }, Pos(Phone.Tile(AppData.MSG_APP_ID)));
    }

    [Fact]
    public void ResizeStepsThroughTheSizesTheAppSupports()
    {
        // Calendar starts large, so the loop expects each tap to step it large to medium, medium
        // to small, then small back to large.
        Phone.Run("hold tilePanel/tilePanel/9/background\nwait 800\n", freshInstall: true);
        var calendar = Phone.Tile(9);
        var panels = new[] { "tileSmallPanel", "tileMediumPanel", "tileLargePanel" };
        foreach (var size in new[] { TileData.MEDIUM_TILE, TileData.SMALL_TILE, TileData.LARGE_TILE })
        {
            Phone.Run("cancel\nhold tilePanel/tilePanel/9/background\nwait 800\ntap tilePanel/tilePanel/9/resizeBtn\nwait 200\n");
            calendar = Phone.Tile(9);
            Assert.Equal(size, calendar.getTileSize());
            // Sizes run from 1 to 3, so size - 1 is the index of the one visible panel.
            Assert.Equal(size - 1, panels.ToList().FindIndex(p => Shows(calendar, p) == Visibility.Visible));
        }
        // After the full cycle, its width equals the large width again.
        Assert.Equal(BaseAppTile.LARGE_TILE_SIZE[0], calendar.Width);

        // Lumia Quotes is never small: as a medium tile it offers no resize.
        Phone.Run("cancel\nhold tilePanel/tilePanel/13/background\nwait 800\n");
        Assert.Equal(Visibility.Collapsed, Shows(Phone.Tile(13), "resizeBtn"));
    }

    [Fact]
    public void UnpinRemovesAStoreAppAndItsTile()
    {
        // Tile 16 is a store app; unpinning prints the message and leaves 18 of the 19 default
        // tiles.
        var output = Phone.Run("hold tilePanel/tilePanel/16/background\nwait 800\ntap tilePanel/tilePanel/16/unpinBtn\nwait 200\n", freshInstall: true);
        const string skype = "c3f8e570-68b3-4d6a-bdbb-c0a3f4360a51";
        Assert.Contains("uninstall app found", output);
        Assert.Equal(18, Phone.Panel.tilePanel.Children.Count);

        // After a relaunch, neither the app list nor the tile list holds the removed app.
        Phone.Run("cancel\nhold tilePanel/tilePanel/0/background\nwait 800\n");
        Assert.DoesNotContain(Common.CONFIG_DATA.appList, a => a.id == skype);
        Assert.DoesNotContain(Common.CONFIG_DATA.tileList, t => t.appData.id == skype);
        // The built-in phone tile shows no unpin button.
        Assert.Equal(Visibility.Collapsed, Shows(Phone.Tile(0), "unpinBtn"));
    }

    [Fact]
    public void LiveTilesFlipWhileMediumAndShowThePanelOfTheirSize()
    {
        // After 6500 ms, both live tiles show a rotation of 180.
        Phone.Run("wait 6500\n", freshInstall: true);
        var clearer = Phone.Tile(AppData.CLEARER_APP_ID);
        Assert.Equal(180.0, ((PlaneProjection)Phone.Part<UIElement>(clearer, "imgContainer").Projection).RotationX);
        Assert.Equal(180.0, ((PlaneProjection)Phone.Part<UIElement>(Phone.Tile(AppData.LUMIA_QUOTES_APP_ID), "textContainer").Projection).RotationX);

        // In reorder mode, after the same wait, the clearer tile reads 0.
        Phone.Run("cancel\nhold tilePanel/tilePanel/0/background\nwait 6500\n");
        Assert.Equal(0.0, ((PlaneProjection)Phone.Part<UIElement>(Phone.Tile(AppData.CLEARER_APP_ID), "imgContainer").Projection).RotationX);

        // The person tile shows its hub tile rather than the small image, the email tile shows its
        // small image, and the large calendar tile shows its large panel.
        var person = Phone.Tile(AppData.PERSON_APP_ID);
        Assert.Equal(Visibility.Visible, Shows(person, "hubTile"));
        Assert.Equal(Visibility.Collapsed, Shows(person, "smallImg"));
        Assert.Equal(Visibility.Visible, Shows(Phone.Tile(AppData.EMAIL_APP_ID), "tileSmallImg"));
        Assert.Equal(Visibility.Visible, Shows(Phone.Tile(AppData.CALENDAR_APP_ID), "tileLargePanel"));
    }

    [Fact]
    public void PinningFillsFreeCellsPushesRowsDownAndDropsEmptyRows()
    {
        Phone.Run("", freshInstall: true);
        var panel = Phone.Panel;
        // Builds a tile at position (-1,-1) and pins it, so pinTile chooses the cell.
        BaseAppTile Pin(string id, int size) { var t = Common.createAppTile(new TileData(new AppData(id, "", ""), -1, -1, size)); panel.pinTile(t); return t; }

        // The last row holds two small tiles: a small one takes the next free cell there.
        Assert.Equal(new[] { 9, 2 }, Pos(Pin("small-a", TileData.SMALL_TILE)));
        // A medium tile needs two free columns in both last rows, else two new rows.
        Assert.Equal(new[] { 10, 0 }, Pos(Pin("medium-a", TileData.MEDIUM_TILE)));
        // The second medium fills columns 2 and 3 of rows 10 and 11.
        Assert.Equal(new[] { 10, 2 }, Pos(Pin("medium-b", TileData.MEDIUM_TILE)));
        // No two free rows remain at the end, so the large tile starts at row 12.
        Assert.Equal(new[] { 12, 0 }, Pos(Pin("large-a", TileData.LARGE_TILE)));

        // Dropping a small tile on a taken cell pushes that row's tiles down one row.
        var messaging = Phone.Tile(AppData.MSG_APP_ID);
        // The last argument is passed as true; the move to the phone tile's cell shifts the phone
        // tile to (1,0).
        panel.setTilePosition(messaging, 0, 0, true);
        Assert.Equal(new[] { 0, 0 }, Pos(messaging));
        Assert.Equal(new[] { 1, 0 }, Pos(Phone.Tile(AppData.PHONE_APP_ID)));

        // Moving the only tile of a row away removes the row.
        int rows = panel.getTileLayout().Count;
        // Messaging was alone in row 0, so moving it away removes that row, and its target (1,1)
        // becomes (0,1).
        panel.setTilePosition(messaging, 1, 1, true);
        Assert.Equal(rows - 1, panel.getTileLayout().Count);
        Assert.Equal(new[] { 0, 1 }, Pos(messaging));
    }
}
