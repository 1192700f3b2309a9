// Starts the game at the Title scene (save folder: --data DIR, else ./save) and runs the commands read
// from standard input, one a line, until its end.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        int i = Array.IndexOf(args, "--data");
        GameHost.Boot(Path.GetFullPath(i >= 0 && i + 1 < args.Length ? args[i + 1] : "save"));
        string line;
        while ((line = Console.ReadLine()) != null) GameHost.Execute(line, Console.Out);
    }
}
