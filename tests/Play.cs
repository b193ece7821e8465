using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A clean engine and an empty save folder for each test (the game's own statics start over, as in
/// a new process), and the game booted the way the player boots it.
/// </summary>
public static class Play
{
    public static readonly List<string> Progress = new List<string>();

    public static string Fresh()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Engine.Reset(dir);
        Engine.Output = null;
        foreach (var (type, field) in new[] { (typeof(SaveData), "instance"), (typeof(Purchaser), "m_StoreController"),
            (typeof(Purchaser), "m_StoreExtensionProvider"), (typeof(NotifyManager), "callbacks") })
        {
            FieldInfo f = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static);
            f.SetValue(null, field == "callbacks" ? Activator.CreateInstance(f.FieldType) : null);
        }
        return dir;
    }

    /// <summary>Boots on an empty save folder, or on this save written first.</summary>
    public static UIMainView Boot(SaveData save = null, bool show = false)
    {
        string dir = Fresh();
        if (save != null)
        {
            IOHelper.CreateDirectory(GameDefines.SAVEDATA_DIRECTORY);
            IOHelper.SetData(GameDefines.SAVEDATA_FILENAME, save);
        }
        Scenes.ShowFlag = show;
        Progress.Clear();
        Scenes.Boot(dir, Progress.Add);
        Engine.Output = null;
        return UIManager.Instance.GetUI<UIMainView>();
    }

    public static SaveData Save(Action<SaveData> change)
    {
        SaveData save = SaveData.GetDefaultSaveData();
        change(save);
        return save;
    }

    /// <summary>The shown text of that object name on the top view.</summary>
    public static string Text(string name)
    {
        return Commands.TopView().GetComponentsInChildren().First(t => t.name == name && t.gameObject.activeInHierarchy).GetComponent<Text>().text;
    }

    static IEnumerable<Transform> GetComponentsInChildren(this Component root)
    {
        yield return root.transform;
        foreach (Transform child in root.transform)
            foreach (Transform t in GetComponentsInChildren(child)) yield return t;
    }

    public static string Run(string command)
    {
        return Commands.Execute(command);
    }
}
