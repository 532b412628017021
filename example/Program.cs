using System;
using UnityEngine;

// Plays the part of the engine: builds the scene named by the first argument (battle, magnets or
// tiles), runs its first frame, then carries out one typed action a line until input ends.
Scenes.Build(args.Length > 0 ? args[0] : "battle");
string line;
while ((line = Console.ReadLine()) != null)
{
    if (string.IsNullOrWhiteSpace(line)) continue;
    Console.WriteLine("> " + line);
    try
    {
        Scenes.Do(line);
    }
    catch (Exception e)
    {
        // As in the editor, an exception in a handler is logged and play goes on.
        Debug.LogError((e.InnerException ?? e).ToString());
    }
}
