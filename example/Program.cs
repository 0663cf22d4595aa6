using System;
using System.IO;

namespace Example
{
    /// <summary>
    /// Plays the game with typed commands, one a line; the data folder (PlayerPrefs, log.txt) is
    /// the first argument, else a folder `data` beside the binaries.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string dataFolder = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "data");
            GameHost host = new GameHost(dataFolder, Console.Out);
            host.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!host.Execute(line))
                {
                    return;
                }
            }
            host.Quit();
        }
    }
}
