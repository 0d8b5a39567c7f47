// Stand-in for the dashboard's feed web service, which can't be had here.
// Serves the files under the "data" folder beside this exe over HTTP on 127.0.0.1.
using System;
using System.IO;
using System.Threading;

namespace FeedService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port) || port < 1 || port > 65535)
            {
                Console.Error.WriteLine("Usage: FeedService.exe PORT");
                Environment.Exit(1);
                return;
            }

            string dataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            FeedServer server = new FeedServer(dataFolder);
            server.Start(port);
            Console.WriteLine("FeedService listening on http://127.0.0.1:" + port + "/ (data: " + dataFolder + ")");

            // Started in the background, so never wait on the console; the process is killed to stop it.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
