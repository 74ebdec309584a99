/*
 * Fills guide panels with text for the language index saved in PlayerPrefs. The item and main
 * guides read each Text from the InfoTable CSV, using the row at the language index and the column
 * named by the matching entry of a parallel name array. The endless and rebirth guides show one
 * prebuilt object per language, and the box guide picks from a string array.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideManager : MonoBehaviour {
    public GameObject ItemGuide;
    public Text[] ItemGuide_TxtList;
    public string[] ItemGuide_LoadName;

    public GameObject[] EndlessTxt;
    public GameObject[] RebirthTxt;

    public Text[] MainGuideTxt;
    public string[] MainGuide_LoadName;

    public Text BoxGuideTxt;
    public string[] BoxGuide_String;

    public void RunItemGuide()
    {
        int Language = PlayerPrefs.GetInt("Language");
        var CSVTable = CSVReader.Read("InfoTable");
        for (int i = 0; i < ItemGuide_TxtList.Length; i++)
        {
            // Entry i of ItemGuide_LoadName names the column for Text i, so that array must be at
            // least as long as the Text list.
            ItemGuide_TxtList[i].text = (string)CSVTable[Language][ItemGuide_LoadName[i]];
        }
    }
    
    public void EndlessGuide( )
    {
        int Language = PlayerPrefs.GetInt("Language");
        for (int i = 0; i < EndlessTxt.Length; i++)
        {
            EndlessTxt[i].gameObject.SetActive(false);
        }
        // All objects are hidden first so only the one at the language index stays visible, so the
        // array order must follow the language numbering.
        EndlessTxt[Language].SetActive(true);
    }
    public void RebirthGuide()
    {
        int Language = PlayerPrefs.GetInt("Language");
        for (int i = 0; i < RebirthTxt.Length; i++)
        {
            RebirthTxt[i].gameObject.SetActive(false);
        }
        RebirthTxt[Language].SetActive(true);
    }
    public void RunMainGuide()
    {
        int Language = PlayerPrefs.GetInt("Language");
        var CSVTable = CSVReader.Read("InfoTable");
        for (int i = 0; i < MainGuideTxt.Length; i++)
        {
            MainGuideTxt[i].text = (string)CSVTable[Language][MainGuide_LoadName[i]];
        }
    }

    public void RunBoxGuide( )
    {
        int Language = PlayerPrefs.GetInt("Language");
        BoxGuideTxt.text = BoxGuide_String[Language];
    }
}
