using System;
using UnityEngine;

public static class DungeonScene
{
    public static void Main(string[] args)
    {
        Build();
        Engine.Run(Console.In);
    }

    public static void Build()
    {
    }
}
