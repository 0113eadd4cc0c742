/*
 * Reads the --data and --editor options, prints the command help, and builds a GameHost. It then
 * feeds standard input to the host one line at a time until the game quits or input ends.
 */
using System;
using System.IO;

public static class Program
{
    // dotnet run --project example [-- --data DIR] [-- --editor SCENE], then one command a line.
    public static void Main(string[] args)
    {
        string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VoxelTime");
        string editorScene = null;
        // Arguments are read in pairs. An unknown flag is skipped with its value, and an odd last
        // argument is ignored.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data")
                dataPath = args[i + 1];
            else if (args[i] == "--editor")
                editorScene = args[i + 1];
        }

        Console.WriteLine(GameHost.Help);
        GameHost host = new GameHost(dataPath, editorScene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!host.Execute(line))
                return;
        }
        // End of input sends quit, so the game closes the same way a typed quit would.
        host.Execute("quit");
    }
}
