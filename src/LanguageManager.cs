/*
 * Sets the main menu button labels for the language index saved in PlayerPrefs. Refresh reads the
 * InfoTable CSV, takes the row at that index and copies one named column into each button's Text.
 * Refresh runs at Start and rereads the setting itself, so it can be called again after the
 * language changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LanguageManager : MonoBehaviour {

    // CSV
    public int Language;

    // Main
    public Text Button_Skin;
    public Text Button_Stance;
    public Text Button_Skill;

    public Text Button_Item;
    public Text Button_Box;

    public Text Button_Map;
    public Text Button_Endless;

    public Text Button_Credit;
    public Text Button_RatingApp;

    public Text Button_FanSite;
    public Text Button_Vibration;
    public Text Button_Sound;

    public Text Button_Exit;
    // Use this for initialization
    void Start () {
        Language = PlayerPrefs.GetInt("Language");
        Refresh();
    }

    public void Refresh( )
    {
        Language = PlayerPrefs.GetInt("Language");
        // The row index is the language number, so the table needs a row for each stored value,
        // and every column named below must exist or the dictionary lookup throws
        // KeyNotFoundException.
        List<Dictionary<string, object>> TextContents = CSVReader.Read("InfoTable");

        string DT_Skin = (string)TextContents[Language]["Skin"];
        // The Stance button takes its text from the Style column.
        string DT_Stance = (string)TextContents[Language]["Style"];
        string DT_Skill = (string)TextContents[Language]["Skill"];
        string DT_Item = (string)TextContents[Language]["Item"];
        string DT_Box = (string)TextContents[Language]["Box"];
        string DT_Map = (string)TextContents[Language]["Map"];
        string DT_Endless = (string)TextContents[Language]["Endless"];

        Button_Skin.text = DT_Skin;
        Button_Stance.text = DT_Stance;
        Button_Skill.text = DT_Skill;
        Button_Item.text = DT_Item;
        Button_Box.text = DT_Box;
        Button_Map.text = DT_Map;
        Button_Endless.text = DT_Endless;

        string DT_Credit = (string)TextContents[Language]["Credit"];
        string DT_RatingApp = (string)TextContents[Language]["RatingApp"];
        string DT_FanSite = (string)TextContents[Language]["FanSite"];
        string DT_Vibration = (string)TextContents[Language]["Vibration"];
        string DT_Sound = (string)TextContents[Language]["Sound"];
        string DT_Exit = (string)TextContents[Language]["Exit"];

        Button_Credit.text = DT_Credit;
        Button_RatingApp.text = DT_RatingApp;
        Button_FanSite.text = DT_FanSite;
        Button_Vibration.text = DT_Vibration;
        Button_Sound.text = DT_Sound;
        Button_Exit.text = DT_Exit;        
    }    
}
