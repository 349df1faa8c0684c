// Starts the signing-service stand-in (see StandInServer) until Enter is pressed or the process
// is stopped.
using System;
using System.Threading;

namespace WelralinServiceStandIn
{
    class Program
    {
        static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://localhost:8088/";
            using (var server = new StandInServer(prefix))
            {
                server.Start();
                Console.WriteLine("Signing-service stand-in listening on " + prefix);
                if (Console.IsInputRedirected)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
                Console.ReadLine();
            }
        }
    }
}
