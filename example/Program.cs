// The console program: boots the game, then runs the commands read from standard input, one a line.
using System;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Boot(args.Length > 0 ? args[0] : null);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }
                string result = Host.Run(line);
                if (result.Length > 0)
                {
                    Console.WriteLine(result);
                }
            }
        }
    }
}
