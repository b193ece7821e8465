/*
 * Ensures the save directory and a default save file exist at startup, then writes
 * SaveData.Instance back whenever the app pauses, resumes or quits.
 */
using System.IO;
using UnityEngine;

public class SaveManager : MonoBehaviour {

    private void Awake()
    {
        //创建目录
        string path = GameDefines.SAVEDATA_DIRECTORY;
        IOHelper.CreateDirectory(path);
        //创建文件
        string filePath = GameDefines.SAVEDATA_FILENAME;
        FileInfo fileInfo = new FileInfo(filePath);
        if (!fileInfo.Exists)
        {
            IOHelper.SetData(filePath, SaveData.GetDefaultSaveData());
        }
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    private void OnApplicationPause(bool state)
    {
        // The state argument is ignored, so the data is saved on both pausing and resuming.
        Save();
    }

    public static void Save()
    {
        IOHelper.SetData(GameDefines.SAVEDATA_FILENAME, SaveData.Instance);
    }
}
