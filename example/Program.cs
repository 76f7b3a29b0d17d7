using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds the scene, then runs about 60 frames a second, pressing each key
/// typed in the terminal for the next frame. Ctrl+C ends it.
/// </summary>
public static class Program
{
    private const float FrameTime = 1.0f / 60;

    public static void Main()
    {
        SceneBuilder.Build();
        while (true)
        {
            while (Console.KeyAvailable)
            {
                char typed = char.ToUpperInvariant(Console.ReadKey(true).KeyChar);
                // A letter that the scripts name is pressed as its KeyCode, any other key as a key
                // all the same.
                Engine.Press(char.IsLetter(typed) && Enum.TryParse(typed.ToString(), out KeyCode key) ? key : KeyCode.None);
            }
            Engine.RunFrame(FrameTime);
            Thread.Sleep((int)(FrameTime * 1000));
        }
    }
}
