/*
 * Builds the high-score table from SaveManager's saved scores. Each score becomes a ScoreData, the
 * existing children under parent are removed, and one ScoreLine row is spawned per entry in
 * descending score order, ranked from 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HighScoreTable : MonoBehaviour
{
    [SerializeField] private List<ScoreData> scoreDatas = new List<ScoreData>();
    [SerializeField] private Transform parent;
    [SerializeField] GameObject ScoreLine;

    private GameData gameData;

    private void Start()
    {
        // Saved scores are appended to any entries already set in the inspector.
        List<int> data = SaveManager.Instance.getList();
        for (int i = 0; i < data.Count; i++)
        {
            ScoreData sd = new ScoreData();
            sd.score = data[i];
            scoreDatas.Add(sd);

        } 

        // With no entries, the existing children of parent are left in place.
        if (scoreDatas.Count > 0) {
            foreach (Transform item in parent)
            {
                Destroy(item.gameObject);
            }
            // Ranks follow sorted position: scores 7, 12, 3 become rows 12 (rank 1), 7 (2) and 3
            // (3), and tied scores still get separate ranks.
            scoreDatas = scoreDatas.OrderByDescending(x=>x.score).ToList();
            for (int i = 0; i < scoreDatas.Count; i++)
            {
                //update new game object
                if (ScoreLine != null) 
                { 
                    scoreDatas[i].rank = i+1;
                    GameObject newScoreLine = Instantiate(ScoreLine, Vector3.zero, Quaternion.identity, parent);
                    newScoreLine.GetComponent<ScoreLine>().setScore(scoreDatas[i]);
                }

            }
        }


    }

}
