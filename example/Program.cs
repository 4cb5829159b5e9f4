// Starts the game: Host plays the engine's part, one command a line from standard input.
using System;

Host.Start();
Console.WriteLine(Host.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    Host.Run(line);
    Console.WriteLine(Host.Screen());
}
