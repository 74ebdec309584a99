/*
 * Grants reward boxes by rank when enabled. Ranks 1–2 add to Box0, ranks 3–4 to Box1 and ranks 5–6
 * to Box2, each by NumberOfRewardBox[rank]. It then shows the rank icon, the box sprite and the
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardManager : MonoBehaviour {
    public GameManager GM;
    public AudioClip RewardSound;
    public Image RankImg;
    public Sprite[] BoxSprite;
    public Image BoxImg;
    public int[] NumberOfRewardBox;
    public Text NumberText;

    /// <summary>
    /// Kept across enables and used to pick the box sprite.
    /// </summary>
    int BoxNum;

    void OnEnable()
    {
        GM.MM.UIAS.clip = RewardSound;
        GM.MM.UIAS.Play();
        int coinbox = PlayerPrefs.GetInt("Box0");
        int crownbox = PlayerPrefs.GetInt("Box1");
        int gambox = PlayerPrefs.GetInt("Box2");
        // A rank outside 1–6 saves nothing and reuses the earlier BoxNum (0 on the first enable).
        // The text line still reads NumberOfRewardBox[rank], so the array needs an entry for every
        // rank, index 0 included.
        switch(GM.Rank)
        {
            case 1:
                coinbox += NumberOfRewardBox[GM.Rank];
                PlayerPrefs.SetInt("Box0", coinbox);
                BoxNum = 0;
                break;
            case 2:
                coinbox += NumberOfRewardBox[GM.Rank];
                PlayerPrefs.SetInt("Box0", coinbox);
                BoxNum = 0;
                break;
            case 3:
                crownbox += NumberOfRewardBox[GM.Rank];
                PlayerPrefs.SetInt("Box1", crownbox);
                BoxNum = 1;
                break;
            case 4:
                crownbox += NumberOfRewardBox[GM.Rank];
                PlayerPrefs.SetInt("Box1", crownbox);
                BoxNum = 1;
                break;
            case 5:
                gambox += NumberOfRewardBox[GM.Rank];
                PlayerPrefs.SetInt("Box2", gambox);
                BoxNum = 2;
                break;
            case 6:
                gambox += NumberOfRewardBox[GM.Rank];
                PlayerPrefs.SetInt("Box2", gambox);
                BoxNum = 2;
                break;
        }
        RankImg.sprite = GM.RankImgs[GM.Rank];
        BoxImg.sprite = BoxSprite[BoxNum];
        NumberText.text = string.Format("x{0}", NumberOfRewardBox[GM.Rank]);
        
    }

}
