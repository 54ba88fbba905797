using System;

/// <summary>
/// The start: opens the menu scene and reads typed lines until the input ends.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Commands.Open();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            Commands.Run(line);
        }
    }
}
