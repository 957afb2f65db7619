/*
 * Serializable pair of display rank and score for one high-score row.
 */
using UnityEngine;

[System.Serializable]
public class ScoreData
{
    public int rank;
    public int score;

    public ScoreData() { }

    public ScoreData(int rank, int score)
    {
        this.rank = rank;
        this.score = score;
    }
}
