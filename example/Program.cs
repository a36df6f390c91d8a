// Starts one scene: `dotnet run --project example -- SCENE`, then commands on stdin.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        // A missing or unknown scene name exits with 1 and lists the valid names.
        if (args.Length == 0 || !Scenes.Builders.ContainsKey(args[0]))
        {
            Console.Error.WriteLine("usage: example SCENE, one of: " + string.Join(", ", Scenes.Builders.Keys));
            return 1;
        }
        try
        {
            // An ArgumentException from a builder, such as the menu's unset GAME_SERVER, ends the
            // run with 1.
            Scenes.Build(args[0]);
        }
        catch (ArgumentException e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A command's ArgumentException is printed to stdout and the loop goes on; the run
            // ends at the end of stdin and returns 0.
            try
            {
                Host.Command(line);
            }
            catch (ArgumentException e)
            {
                Console.WriteLine(e.Message);
            }
        }
        return 0;
    }
}
