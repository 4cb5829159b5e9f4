// Starts the game: Host plays the engine's part, one command a line from standard input.
using System;

Host.Start();
Console.WriteLine(Host.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        Host.Run(line);
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("'" + line + "' needs a number: a level shown below, or seconds");
    }
    Console.WriteLine(Host.Screen());
}
