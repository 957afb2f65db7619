using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes the GameData save as JSON in one file under the given folder.
/// </summary>
public class FileDataHandle
{
    private string dataDirPath;
    private string dataFileName;

    public FileDataHandle(string dataDirPath, string dataFileName)
    {
        this.dataDirPath = dataDirPath;
        this.dataFileName = dataFileName;
    }

    /// <summary>
    /// Gives null when there is no file or it can't be read.
    /// </summary>
    public GameData LoadGame()
    {
        string fullPath = Path.Combine(dataDirPath, dataFileName);
        if (!File.Exists(fullPath))
        {
            return null;
        }
        try
        {
            return JsonUtility.FromJson<GameData>(File.ReadAllText(fullPath));
        }
        catch (Exception e)
        {
            Debug.LogError("Can't read " + fullPath + ": " + e.Message);
            return null;
        }
    }

    public void SaveGame(GameData data)
    {
        Directory.CreateDirectory(dataDirPath);
        File.WriteAllText(Path.Combine(dataDirPath, dataFileName), JsonUtility.ToJson(data));
    }
}
