using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A clean engine and an empty save folder for each test; the game's own statics start over too.
/// </summary>
public static class Fresh
{
    public static string Start()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Engine.Reset(dir);
        Engine.Output = null;
        typeof(SaveData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return dir;
    }
}
