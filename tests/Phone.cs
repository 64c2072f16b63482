// Runs the device program as the phone would, with the given lines as its input, and returns
// what it printed. Tests run one at a time: the app, its pages and the UI thread are global.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using WinPhone8;
using WinPhone8.AppTile;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Phone
{
    public static string Run(string input, bool freshInstall = false)
    {
        if (freshInstall) IsolatedStorageFile.GetUserStoreForApplication().Remove();
        var output = new StringWriter();
        var (oldOut, oldIn) = (Console.Out, Console.In);
        Console.SetOut(output);
        Console.SetIn(new StringReader(input));
        try
        {
            Assert.Equal(0, Device.Program.Main(new string[0]));
        }
        finally
        {
            Console.SetOut(oldOut);
            Console.SetIn(oldIn);
        }
        return output.ToString();
    }

    /// <summary>The lines that the phone printed for message boxes, launchers and navigation.</summary>
    public static string[] Shown(string output)
    {
        return output.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("[")).ToArray();
    }

    public static TilePanel Panel { get { return MainPage.self.tilePanel; } }

    public static BaseAppTile Tile(int index) { return (BaseAppTile)Panel.tilePanel.Children[index]; }

    public static BaseAppTile Tile(string appId) { return Panel.tilePanel.Children.Cast<BaseAppTile>().Single(t => t.getTileData().appData.id == appId); }

    public static T Part<T>(BaseAppTile tile, string name) { return (T)tile.FindName(name); }
}
