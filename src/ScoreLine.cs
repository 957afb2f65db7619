/*
 * Shows one high-score row by writing the given ScoreData's rank and score into its two text
 * labels.
 */
using TMPro;
using UnityEngine;

public class ScoreLine : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI rankTxt;
    [SerializeField] private TextMeshProUGUI scoreTxt;

    public void setScore(ScoreData _data)
    {
        rankTxt.text = _data.rank.ToString();
        scoreTxt.text = _data.score.ToString(); 
    }
}
