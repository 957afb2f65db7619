/*
 * Keeps one score store that persists across scenes. It loads GameData through FileDataHandle from
 * GameData.json under the persistent data path, or starts an empty one. SaveScore appends scores
 * and writes the file, and getList returns the saved list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    private static SaveManager instance;
    public static SaveManager Instance { get { return instance; } }
    [SerializeField] private List<int> ScoreList = new List<int>();

    private string pathDir;
    private string fileName = "GameData.json";

    private FileDataHandle fileData;
    private GameData gameData;

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        // The object survives scene loads, so the menu and game scenes share this single instance.
        DontDestroyOnLoad(this);
    }
    private void Start()
    {
        fileData = new FileDataHandle(Application.persistentDataPath, fileName);

        loadGame();
    }

    private void newGame()
    {
        gameData = new GameData
        {
            ListScores = new List<int>()
        };
    }
    private void loadGame()
    {
        gameData = fileData.LoadGame();
        if(gameData != null)
        {
            Debug.Log("Có dữ liệu");
            // ScoreList now refers to the loaded list itself, so later additions also change
            // gameData's list.
            ScoreList = gameData.ListScores;
        }
        else
        {
            Debug.Log("Không có dữ liệu");
            // After newGame, ScoreList is a separate list; SaveScore links the two by assigning
            // ScoreList to gameData.
            newGame();
        }
    }

    public void SaveScore(List<int> scores)
    {
        Debug.Log("Save");
        // Items are appended and never replaced, so the saved list only grows.
        foreach (var item in scores)
        {
            ScoreList.Add(item);
        }
        gameData.ListScores = ScoreList;
        fileData.SaveGame(gameData);
    }
    public List<int> getList() => gameData.ListScores;
}
