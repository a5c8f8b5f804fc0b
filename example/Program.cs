// Plays the host program's part, and no more: loads the media library from the folder named on the
// command line, then loads the add-in as the host does, until Enter or Ctrl+C.
using System;
using System.Collections.Generic;
using System.Threading;
using MediaBrowser.Library;
using MediaBrowserWS;
using Microsoft.MediaCenter.Hosting;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Kernel.Init(args[0]);
            AddInHost host = new AddInHost();
            AddInHost.Current = host;

            MyAddIn addIn = new MyAddIn();
            addIn.Initialize(new Dictionary<string, object>(), new Dictionary<string, object>());
            Thread launch = new Thread(() => addIn.Launch(host));
            launch.Start();

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            new Thread(() => { if (Console.ReadLine() != null) stop.Set(); }) { IsBackground = true }.Start();
            Console.WriteLine("Press Enter or Ctrl+C to stop.");
            stop.WaitOne();

            addIn.Uninitialize();
            launch.Join();
        }
    }
}
