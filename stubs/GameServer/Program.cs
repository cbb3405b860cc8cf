// Stands in for the game's server: runs the stand-in alone on 127.0.0.1.
// Port: first argument, else GAME_SERVER_PORT, else 0 = a free port. Ends on Enter or Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 0;
            string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            if (!string.IsNullOrEmpty(setting)) port = int.Parse(setting);

            Server server = Server.Start(port);
            Console.WriteLine("Game server stand-in on " + server.Url);

            ManualResetEvent end = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; end.Set(); };
            new Thread(() => { if (Console.ReadLine() != null) end.Set(); }) { IsBackground = true }.Start();
            end.WaitOne();
            server.Stop();
        }
    }
}
