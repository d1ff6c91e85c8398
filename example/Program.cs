using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// Plays the level from standard input: each line "<frames> [key ...]" holds those keys for that many
// frames, then prints a status line.
SceneManager.AddScene(0, Level.Build);
Level.Build();
int frame = 0;
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || !int.TryParse(words[0], out int frames) || frames < 0)
    {
        Console.WriteLine($"skipped \"{line}\": give a frame count, then key names");
        continue;
    }
    string unknown = words.Skip(1).FirstOrDefault(w => !Enum.GetNames<KeyCode>().Contains(w));
    if (unknown != null)
    {
        Console.WriteLine($"skipped \"{line}\": no key is named {unknown}");
        continue;
    }
    KeyCode[] keys = words.Skip(1).Select(Enum.Parse<KeyCode>).ToArray();
    for (int i = 0; i < frames; i++) Engine.RunFrame(keys);
    frame += frames;
    Debug.Log(Level.Status(frame));
}
