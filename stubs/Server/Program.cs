// Stand-in for the game's server: console start. dotnet run --project stubs/Server -- [--port 5080] [--folder DIR]
using System;
using System.Threading;

namespace StubServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = 5080;
            string folder = AppContext.BaseDirectory;
            for (int i = 0; i + 1 < args.Length; i += 2)
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--folder") folder = args[i + 1];
            using (var server = new GameServer(folder, port))
            {
                server.Start();
                Console.WriteLine("Server stand-in on " + server.BaseUrl + " (folder " + folder + "); Ctrl+C stops.");
                var quit = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
                quit.WaitOne();
            }
        }
    }
}
