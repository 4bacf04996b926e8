// The start of the program: `dotnet run --project example -- [--project DIR] [--scripts GAME.dll]`
// reads one host command per line from standard input (menu, play, frame, click, type, screen, quit).
using System;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string project = null, scripts = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--project" && i + 1 < args.Length) project = args[++i];
                else if (args[i] == "--scripts" && i + 1 < args.Length) scripts = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: example [--project DIR] [--scripts GAME.dll]");
                    return 2;
                }
            }
            var host = new Host(project, scripts);
            Console.WriteLine("project: " + host.ProjectDir);
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!host.Execute(line)) return 0;
            host.Quit();
            return 0;
        }
    }
}
