// Stand-in for the tax authority's update servers (see VersionServer.cs): the console program that runs them.
//   mono UpdateServer.exe --folder <version folder> --version <code> [--port N] [--key rsa.xml] [--block-len N]
// It prints the address to enter in the program's update settings (Hệ thống > Cấu hình cập nhật), then each result
// a client reports, until it is stopped (Ctrl+C).
using System;
using System.IO;
using System.Threading;

namespace UpdateServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string folder = null, version = null, key = null;
            int port = 8099, blockLen = 65536;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--folder": folder = args[i + 1]; break;
                    case "--version": version = args[i + 1]; break;
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--key": key = File.ReadAllText(args[i + 1]); break;
                    case "--block-len": blockLen = int.Parse(args[i + 1]); break;
                }
            }
            if (folder == null || version == null || !Directory.Exists(folder))
            {
                Console.Error.WriteLine("usage: UpdateServer.exe --folder <version folder> --version <code> [--port N] [--key rsa.xml] [--block-len N]");
                return 1;
            }

            var server = new VersionServer(folder, version, key, blockLen);
            server.ResultReceived += r => Console.WriteLine(r);
            server.Start(port);
            Console.WriteLine("Version " + version + " from " + Path.GetFullPath(folder));
            Console.WriteLine("Update server address: " + server.BalancerUrl);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
