using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps each saved key as JSON; Save writes them all to one file under persistentDataPath,
/// encrypted with SaveCrypt, and they are read back from it at the next start.
/// </summary>
public static class SaveIOSystem
{
    private const string FILE_NAME = "save.dat";

    // The file's content: the keys and their JSON side by side, as JsonUtility takes no dictionary.
    [System.Serializable]
    public class SaveFile
    {
        public List<string> keys = new List<string>();
        public List<string> values = new List<string>();
    }

    // Key -> JSON of the saved object.
    private static Dictionary<string, string> data;
    // The file data was read from; a new path (another player's folder) is read afresh.
    private static string loadedPath;

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
    }

    private static Dictionary<string, string> Data
    {
        get
        {
            if (data == null || loadedPath != FilePath)
            {
                loadedPath = FilePath;
                data = new Dictionary<string, string>();
                if (File.Exists(loadedPath))
                {
                    SaveFile file = JsonUtility.FromJson<SaveFile>(SaveCrypt.Decrypt(File.ReadAllText(loadedPath)));
                    for (int i = 0; i < file.keys.Count; i++)
                    {
                        data[file.keys[i]] = file.values[i];
                    }
                }
            }
            return data;
        }
    }

    public static T GetClass<T>(string key, T defaultValue)
    {
        string json;
        if (!Data.TryGetValue(key, out json))
        {
            return defaultValue;
        }
        return JsonUtility.FromJson<T>(json);
    }

    public static void SetClass<T>(string key, T obj)
    {
        Data[key] = JsonUtility.ToJson(obj);
    }

    public static void Save()
    {
        SaveFile file = new SaveFile();
        foreach (KeyValuePair<string, string> pair in Data)
        {
            file.keys.Add(pair.Key);
            file.values.Add(pair.Value);
        }
        File.WriteAllText(FilePath, SaveCrypt.Encrypt(JsonUtility.ToJson(file)));
    }
}
