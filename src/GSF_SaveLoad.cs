/*
 * Keeps SaveData.Instance as JSON in Progress.json under Application.persistentDataPath:
 * SaveProgress creates the folder and overwrites the file, and LoadProgress replaces the instance
 * only when that file exists.
 */
using UnityEngine;
using System.IO;

public static class GSF_SaveLoad {
    private const string FileName = "Progress.json";

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }

    public static void SaveProgress()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonUtility.ToJson(SaveData.Instance));
    }

    // Without a saved file the current SaveData is kept.
    public static void LoadProgress()
    {
        if (File.Exists(FilePath))
        {
            SaveData.Instance = JsonUtility.FromJson<SaveData>(File.ReadAllText(FilePath));
        }
    }
}
