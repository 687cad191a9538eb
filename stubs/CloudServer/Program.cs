// Stand-in for the cloud services (see Server.cs): runs the server on 127.0.0.1 at the port given
// as its argument until the process is stopped.
using System;
using System.Threading;

namespace CloudServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Server server = new Server(int.Parse(args[0]));
            server.Start();
            Console.WriteLine("CloudServer listening at " + server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
