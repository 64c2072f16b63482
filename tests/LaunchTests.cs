using System.IO.IsolatedStorage;
using System.Linq;
using WinPhone8;
using WinPhone8.Data;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void FirstLaunchPinsTheDefaultTilesAndSavesThem()
    {
        Phone.Run("", freshInstall: true);

        var panel = MainPage.self.tilePanel;
        var tiles = Common.CONFIG_DATA.tileList;
        Assert.Equal(19, tiles.Count);
        var expected = new[]
        {
            (0, 0, 1), (0, 1, 1), (0, 2, 1), (0, 3, 1), (1, 0, 2), (1, 2, 1), (1, 3, 1), (2, 2, 1), (2, 3, 1), (3, 0, 3),
            (5, 0, 2), (5, 2, 1), (5, 3, 1), (6, 2, 2), (7, 0, 2), (8, 2, 1), (8, 3, 1), (9, 0, 1), (9, 1, 1),
        };
        var actual = Enumerable.Range(0, 19).Select(i =>
        {
            var tile = (WinPhone8.AppTile.BaseAppTile)panel.tilePanel.Children[i];
            var pos = panel.getTilePosition(tile);
            return (pos[0], pos[1], tile.getTileSize());
        });
        Assert.Equal(expected, actual);
        Assert.True(IsolatedStorageFile.GetUserStoreForApplication().FileExists("/config.xml"));
    }
}
