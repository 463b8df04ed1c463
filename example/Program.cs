using System;
using UnityEngine;

// The start: plays the game scene, or with "demo" the sprite-shader demo scene, reading typed commands
// from standard input and printing the screen after each.
if (args.Length > 0 && args[0] == "demo")
{
    Scenes.Demo();
}
else
{
    Scenes.Game();
}

Console.WriteLine(Commands.Usage);
Host.Run(Host.FrameStep);
Console.Write(Commands.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (Commands.Run(line))
    {
        Console.Write(Commands.Screen());
    }
    else if (line.Trim().Length > 0)
    {
        Console.WriteLine(Commands.Usage);
    }
}
