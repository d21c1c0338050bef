// The start: Unity's part. The command line gives the cross-promotion GIF urls; each line of
// standard input is one of the player's actions (see README.md).
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            Host.Run(line);
        }
    }
}
