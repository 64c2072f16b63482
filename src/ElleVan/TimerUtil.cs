using System;
using System.Linq;
using System.ComponentModel;
using System.Threading;

namespace ElleVan
{
    public class TimerUtil
    {
        static public void Perform(Action action, int delayInMilliseconds)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                Thread.Sleep(delayInMilliseconds);
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                // This gets the call from the main thread, so it won't hang:
                action();
            };
            worker.RunWorkerAsync();
        }
    }
}
