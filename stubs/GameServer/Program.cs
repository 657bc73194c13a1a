// Stand-in for the game's server: `dotnet run --project stubs/GameServer -- [port]` (default 8765)
// serves on 127.0.0.1 until killed.
using System;
using System.Threading;

namespace GameServer {
    static class Program {
        static void Main(string[] args) {
            var server = new Server();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 8765);
            Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
