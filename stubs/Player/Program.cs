// The start: a console program that does the host's part of the engine for the game.
using System;
using UnityEngine;

internal static class Program
{
    private static int Main(string[] args)
    {
        EngineHost.Echo = true;
        EngineHost.Reset(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rhythm-player"), "", "", typeof(Facade).Assembly);
        EngineHost.Run(1);
        return 0;
    }
}
