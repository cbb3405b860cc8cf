// Stands in for the game's server: runs the stand-in alone on 127.0.0.1.
// Port: the first argument, else 0 = a free port. Ends on Enter or Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Server server = Server.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine("Game server stand-in on " + server.Url);

            ManualResetEvent end = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; end.Set(); };
            new Thread(() => { if (Console.ReadLine() != null) end.Set(); }) { IsBackground = true }.Start();
            end.WaitOne();
            server.Stop();
        }
    }
}
