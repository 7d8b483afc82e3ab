using System;
using Example;

// Reads one command a line: world, player, spawn, hit, target, wait, save, message (see README).
World.Start();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length > 0)
    {
        Console.WriteLine(World.Run(line));
    }
}
