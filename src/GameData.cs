/*
 * Serializable container for the saved score list, which starts empty rather than null.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameData 
{
    public List<int> ListScores = new List<int>();
    
}
