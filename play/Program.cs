// The host: plays Sky Island from the Main scene, reading one command a line from standard input.
using System;

namespace Play
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string resources = null, save = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--resources") resources = args[i + 1];
                else if (args[i] == "--save") save = args[i + 1];
            }
            var game = new Game(resources, save);
            Console.WriteLine(game.View());
            string line;
            while (!game.Quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                Console.WriteLine(game.Do(line));
            }
        }
    }
}
