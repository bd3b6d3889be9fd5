/*
 * The start of the game: plays the Unity player's part. It builds the first scene, then reads
 * commands, one a line, from the file named on the command line or from standard input.
 */
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            GameHost host = new GameHost(Console.Out);
            host.Start();
            string line;
            while (!host.Quit && (line = input.ReadLine()) != null)
            {
                host.Run(line);
            }
            return 0;
        }
    }
}
