// Host stand-in for Android, which can't run here: it does Android's part in starting the app and no more.
// It points the app at the server given by the arguments or ANOANO_HOST / ANOANO_PORT (default 127.0.0.1
// and 8091), never the address written in App.cs, creates MainActivity (the MainLauncher), runs its OnCreate
// as Android would, and keeps running until stopped, printing each page the app shows.
using System;
using System.Threading;
using TelneRix;

namespace AnoAno.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            App.HOST_IP = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("ANOANO_HOST") ?? "127.0.0.1";
            App.HOST_PORT = int.Parse(args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("ANOANO_PORT") ?? "8091");
            new MainActivity().PerformCreate(new Android.OS.Bundle());

            string shown = null;
            while (true) {
                string page = App.navigation.CurrentPage?.GetType().Name;
                if (page != shown)
                    Console.WriteLine("[page] " + (shown = page));
                Thread.Sleep(200);
            }
        }
    }
}
