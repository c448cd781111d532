// Stand-in for the game's server (HTTP API), in memory on 127.0.0.1: the process that runs it.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        /// <summary>Starts the server and runs until Ctrl+C or SIGTERM. Takes no options.</summary>
        public static int Main(string[] args)
        {
            GameServer server = new GameServer();
            try
            {
                server.Start();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[server] cannot start: " + e.Message);
                return 1;
            }
            Console.WriteLine("[server] game server (HTTP API) listening on http://" + server.Host + ":8080/");
            ManualResetEventSlim stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, ctx =>
            {
                ctx.Cancel = true;
                stop.Set();
            }))
            {
                stop.Wait();
            }
            server.Stop();
            Console.WriteLine("[server] stopped");
            return 0;
        }
    }
}
