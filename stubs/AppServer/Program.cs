// Stand-in for the application server, which can't be had here: start it with
// dotnet run --project stubs/AppServer -- PORT [IDLE_SECONDS]
using System;
using System.Threading;

namespace AppServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = Server.Start(int.Parse(args[0]), args.Length > 1 ? int.Parse(args[1]) : 600, Console.Out);
            Console.WriteLine("Listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
