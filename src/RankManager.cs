/*
 * Reloads the saved rank each time it is enabled; the value is 0 if none was saved.
 */
using UnityEngine;

public class RankManager : MonoBehaviour
{
    public GameManager GM;
    public int Rank;

    void OnEnable()
    {
        Rank = PlayerPrefs.GetInt("Rank");        
    }
   
}
