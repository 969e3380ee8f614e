// Stands in for the command service host: the console entry point, `CommandServer.exe [port]`.
using System;

namespace CommandServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            var server = new CommandServer(port);
            server.Start();
            Console.WriteLine("Command service stand-in listening on 127.0.0.1:{0}", server.Port);
            foreach (var shared in server.SharedIds)
            {
                Console.Error.WriteLine("Id {0} is sent by more than one command class: {1}; requests with it are not answered.",
                    shared.Key, string.Join(", ", shared.Value));
            }
            server.Wait();
            return 0;
        }
    }
}
