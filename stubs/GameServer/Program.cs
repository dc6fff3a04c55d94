// A stand-in for the game's server: the console start of GameServerHost.
// Usage: GameServer --port N [--plain]; runs until stdin closes or SIGTERM/SIGINT.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            bool plain = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--plain")
                {
                    plain = true;
                }
                else
                {
                    Console.Error.WriteLine("usage: GameServer --port N [--plain]");
                    return 2;
                }
            }

            var stop = new ManualResetEventSlim(false);
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); }))
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Set(); }))
            using (GameServerHost host = GameServerHost.Start(port, plain))
            {
                Console.WriteLine("listening on " + host.Url);
                Console.Out.Flush();
                Task.Run(() =>
                {
                    Console.In.ReadToEnd();
                    stop.Set();
                });
                stop.Wait();
            }
            return 0;
        }
    }
}
