// The host's part of the game: it loads a scene as the Unity player would (the menu, where the game starts, or
// the NGUI examples' scene with the argument "items"), runs its frames and reads commands, one a line: a handler name clicks the button
// bound to it; "wait SECONDS" lets game time pass at 60 frames a second; "key Escape" presses the key for a
// frame; "axis NAME VALUE" holds a control axis (Horizontal to steer, Vertical -1 to brake). After each command
// it prints what the player would see.
using System;
using System.Globalization;
using UnityEngine;

Scenes.Register();
Application.quitting += () =>
{
    Console.WriteLine("the game quits");
    Environment.Exit(0);
};
Engine.Load(args.Length > 0 && args[0] == "items" ? 2 : 0);
Engine.Frame(1 / 60f);
Console.WriteLine(Scenes.Describe());
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    Console.WriteLine("> " + line);
    if (words[0] == "wait")
        Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
    else if (words[0] == "axis")
        Input.axes[words[1]] = float.Parse(words[2], CultureInfo.InvariantCulture);
    else if (words[0] == "key")
    {
        Input.keysDown.Add(Enum.Parse<KeyCode>(words[1]));
        Engine.Frame(1 / 60f);
    }
    else if (Scenes.Click(words[0]))
        Engine.Frame(1 / 60f);
    else
        Console.WriteLine("no button here calls " + words[0]);
    Console.WriteLine(Scenes.Describe());
}
