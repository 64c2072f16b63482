// Runs the device program as the phone would, with the given lines as its input, and returns
// what it printed. Tests run one at a time: the app, its pages and the UI thread are global.
using System;
using System.IO;
using System.IO.IsolatedStorage;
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
}
