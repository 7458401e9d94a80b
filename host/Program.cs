// The console host: `dotnet run --project host -- race|throwingball [--data DIR]`, then one command a line.
using System;
using System.IO;

namespace Host
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1 || (args[0] != "race" && args[0] != "throwingball"))
            {
                Console.Error.WriteLine("usage: Host race|throwingball [--data DIR]");
                return 2;
            }
            string data = Path.Combine(Directory.GetCurrentDirectory(), "GameData");
            int i = Array.IndexOf(args, "--data");
            // "--data" at index 0 would be the program name, which is already checked. A trailing
            // "--data" with no value keeps the GameData default.
            if (i > 0 && i + 1 < args.Length) data = args[i + 1];

            var host = new GameHost(args[0], data);
            Console.Write(host.Output());
            string line;
            // Stops on Ended or at the end of input.
            while (!host.Ended && (line = Console.ReadLine()) != null)
            {
                Console.Write(host.Do(line));
            }
            host.Dispose();
            return 0;
        }
    }
}
