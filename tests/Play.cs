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
        Scenes.ShowFlag = false;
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

    /// <summary>Runs player commands, one a line; returns the last answer.</summary>
    public static string Run(params string[] commands)
    {
        string answer = null;
        foreach (string command in commands) answer = Commands.Execute(command);
        return answer;
    }

    /// <summary>
    /// Replaces the level's blocks with these, made as the level build makes them (a Cube gets the
    /// level's HP), then runs a frame so they start.
    /// </summary>
    public static void Layout(params (int row, int col, string kind)[] blocks)
    {
        GameManager gm = GameManager.Instance;
        foreach (GameObject e in gm.EnemyList) { e.transform.SetParent(null); UnityEngine.Object.Destroy(e); }
        gm.EnemyList.Clear();
        gm.RayList.Clear();
        int hp = SaveData.Instance.NowLevel * SaveData.Instance.NowLevel;
        foreach (var (row, col, kind) in blocks)
        {
            GameObject block = GameManager.InstantiateGameObject(gm.gameObjects[row, col], Resources.Load<GameObject>("Prefabs/Balk/" + kind));
            block.name = kind;
            if (kind == "Cube")
            {
                block.GetComponent<AddGrade>().NowGrade = hp;
                block.transform.GetChild(0).GetComponent<Text>().text = hp.ToString();
            }
            if (kind == "ShuRayBall") block.transform.eulerAngles = new Vector3(0, 0, 90);
            if (kind.Contains("Ray")) gm.RayList.Add(block);
            gm.EnemyList.Add(block);
        }
        Engine.Frame();
    }

    public static GameObject Block(int row, int col)
    {
        Transform cell = GameManager.Instance.gameObjects[row, col].transform;
        return cell.childCount == 0 ? null : cell.GetChild(0).gameObject;
    }

    public static int Grade(int row, int col)
    {
        return Block(row, col).GetComponent<AddGrade>().NowGrade;
    }

    public static string Label(int row, int col)
    {
        return Block(row, col).transform.GetChild(0).GetComponent<Text>().text;
    }

    public static List<GameObject> BallsInFlight()
    {
        Transform balls = UIManager.Instance.GetUI<UIMainView>().Ball.transform.parent;
        return balls.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeSelf).ToList();
    }

    /// <summary>A shot straight up, all balls out.</summary>
    public static void Shoot()
    {
        Engine.Touch(0, 0);
        Engine.Run(0.05f * SaveData.Instance.BallInt);
    }
}
