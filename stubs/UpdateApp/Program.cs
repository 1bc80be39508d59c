// Stand-in for UpdateApp, the updater that the player starts with its name, a number, its
// version, the update server and a flag. The real one talks to an update server, which can't be
// had here: this one prints what it was given, contacts nothing, updates nothing and exits with 0.
using System;

namespace UpdateApp
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.WriteLine("UpdateApp started with " + args.Length + " arguments:");
            foreach (string arg in args)
            {
                Console.WriteLine("  " + arg);
            }
            Console.WriteLine("This stand-in contacts no update server, so nothing is updated.");
            return 0;
        }
    }
}
