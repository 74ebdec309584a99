/*
 * Keeps a single PopUp object across scene loads and shows obj_popup while the saved
 * reply_alba_clicked value is 0.
 */
using UnityEngine;

public class PopUp : MonoBehaviour {

    public GameObject obj_popup;
    public static PopUp instance = null;
    public int reply_alba_clicked;

    void Awake()
    {
        if (instance == null)
        {

            // When the key is missing it is saved as 0 and the popup is shown; when it exists, the
            // popup is shown only if the value is 0.
            if (PlayerPrefs.HasKey("reply_alba_clicked"))
            {
                reply_alba_clicked = PlayerPrefs.GetInt("reply_alba_clicked");
                if(reply_alba_clicked == 0)
                {
                    obj_popup.SetActive(true);
                }
            }
            else
            {
                PlayerPrefs.SetInt("reply_alba_clicked", 0);
                reply_alba_clicked = PlayerPrefs.GetInt("reply_alba_clicked");
                obj_popup.SetActive(true);
            }
            instance = this;
        }
        else if (instance != this)
        {
            // A second PopUp removes its own object, so only the first one survives.
            Destroy(this.gameObject);
        }

        DontDestroyOnLoad(this.gameObject);
    }
}
