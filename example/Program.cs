using System;
using UnityEngine;

// Opens the scene named by the first argument (Level1 by default) and runs frames from the
// lines typed on standard input until it ends.
Scenes.Register();
Engine.Load(args.Length > 0 ? args[0] : "Level1");
Play.PrintChangedTexts();
string line;
while ((line = Console.ReadLine()) != null)
{
    Play.Run(line);
    Play.PrintChangedTexts();
}
