// The start: runs the Unity part as the Android player would, with the phone shell's part played from a data folder.
// Usage: dotnet run --project host -- DATA_DIR [SCENE]   (then one command a line on stdin; see README.md)
using System;

namespace Town.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Town.Host DATA_DIR [SCENE]");
                return 2;
            }
            var player = new Player(args[0], args.Length > 1 ? args[1] : "Entry");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length > 0) player.Input(line.Trim());
            }
            player.Quit();
            return 0;
        }
    }
}
