/* Jobs 13-24: the main menu's shops, services, options, texts, map, stage entry, dev buttons, escape and rank reward. */
using System;
using System.IO;
using CompleteProject;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuServiceTests
{
    // a first start with the save values set once the title's first-start values are written
    static Game Menu(params (string key, int value)[] prefs)
    {
        return Menu("SelectEnglish", prefs);
    }

    static Game Menu(string language, params (string key, int value)[] prefs)
    {
        Game g = new Game();
        g.Do("click TitleButton");
        foreach (var (key, value) in prefs)
        {
            // Written after the title tap and before the cartoon, so the main menu, which the last
            // CartoonNext and the wait 1 bring up, starts with these values.
            PlayerPrefs.SetInt(key, value);
        }
        g.Do("click " + language, "click CartoonNext", "click CartoonNext", "click CartoonNext", "click CartoonNext", "wait 1");
        return g;
    }

    // what the game printed (Debug.Log, the services) while the commands ran
    static string Printed(Game g, params string[] lines)
    {
        TextWriter old = Console.Out;
        StringWriter o = new StringWriter();
        // Game's constructor pointed Console at its own log. Swapping in o sends these commands'
        // output only to o, so it never reaches g.Log, and the finally block puts the game's
        // writer back even if a command throws.
        Console.SetOut(o);
        try
        {
            g.Do(lines);
        }
        finally
        {
            Console.SetOut(old);
        }
        return o.ToString();
    }

    static string Text(string name)
    {
        return Game.Get<Text>(name).text;
    }

    static bool Active(string name)
    {
        return Game.Obj(name).activeInHierarchy;
    }

    static string Info(int language, string column)
    {
        // InfoTable rows are indexed by language: 0 for the English choice and 1 for the Korean
        // one, as LanguageTextsAndGuides relies on. Each row maps a column name to its text.
        return (string)CSVReader.Read("InfoTable")[language][column];
    }

    [Fact]
    public void Potions()
    {
        using Game g = Menu(("Gold", 150));
        // Gold 150 buys one potion: 150 - 100 leaves 50, too little for the second BuyPotion,
        // which changes nothing.
        g.Do("click Open_Potion", "click SelectATR", "click BuyPotion", "click BuyPotion");
        Assert.Equal(1, PlayerPrefs.GetInt("PotionATR"));
        Assert.Equal(50, PlayerPrefs.GetInt("Gold"));
        Assert.Equal("1", Text("PotionCount_ATR"));
        g.Do("click ConfirmPotion", "click Close_Potion");
        // ConfirmPotion makes the bought potion the current one; entering stage 1 then uses it up,
        // taking PotionATR back to 0.
        GameManager gm = Game.Find<GameManager>();
        Assert.Equal(1, gm.CurrentPotion);
        g.Do("click Open_Map", "click Stage1", "click StageStart", "wait 2");
        Assert.Equal(0, PlayerPrefs.GetInt("PotionATR"));
        Assert.Equal(3.7f + .5f, Game.Find<PlayerManager>().AttackRange, 3);   // base range, plus the potion's
    }

    [Fact]
    public void Boxes()
    {
        using Game g = Menu(("Gold", 6100), ("JackPotCount", 10));
        // Gold 6100 pays for two boxes at 3000 each, leaving 100; the third Buy_Box2 is refused.
        g.Do("click Open_Box", "click Set2", "click Buy_Box2", "click Buy_Box2", "click Buy_Box2");
        Assert.Equal(100, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(2, PlayerPrefs.GetInt("Box2"));
        Assert.Equal("x2", Text("Box2Count"));
        g.Do("click Open_Menu_OpenBox", "click OpenBox", "wait 1");
        // The opening takes over one second and no more than three before RewardBG shows.
        Assert.False(Active("RewardBG"));
        g.Do("wait 2");
        Assert.True(Active("RewardBG"));
        // Opening with JackPotCount at 10 gives the jackpot prize and leaves the counter at 5.
        int rp = PlayerPrefs.GetInt("RP");
        Assert.InRange(rp, 200, 349);                   // the jackpot counter's big prize
        Assert.Equal(5, PlayerPrefs.GetInt("JackPotCount"));
        Assert.Equal(rp.ToString("#,###") + " RP!!", Text("RewardTxt"));
        Assert.Equal(rp.ToString(), Text("Txt_RP"));
        g.Do("click Escape", "click Open_Menu_OpenBox", "click OpenBox", "click OpenBox");   // the second tap skips
        Assert.True(Active("RewardBG"));
        Assert.Equal(0, PlayerPrefs.GetInt("Box2"));
        // The two OpenBox taps open the remaining box at once, using up Box2; its prize adds
        // between 10 and 349 RP.
        Assert.InRange(PlayerPrefs.GetInt("RP") - rp, 10, 349);
    }

    [Fact]
    public void RewardedAds()
    {
        using Game g = Menu();
        g.Do("click Open_Box");
        Assert.Equal("BoxAd_1", Game.Get<Image>("ShowRewardedAd").sprite.name);
        // One rewarded ad gives three Box1, and the FieldBox tap gives three Box2 and hides the
        // field box.
        g.Do("click ShowRewardedAd");
        Assert.Equal(3, PlayerPrefs.GetInt("Box1"));
        Assert.Equal("x3", Text("Box1Count"));
        g.Do("click Close_Box", "click FieldBox");
        Assert.Equal(3, PlayerPrefs.GetInt("Box2"));
        Assert.False(Active("FieldBox"));
        // an endless run lost with no kill: the result counts nothing and offers the extra ad (seed 4) once
        UnityEngine.Random.InitState(4);
        g.Do("click Open_Endless", "click EndlessStart", "wait 4");
        GameManager gm = Game.Find<GameManager>();
        // Idle waits in 0.1 s steps for the run to leave Play, which with no strikes it does by
        // being lost; the extra two seconds let the result screen fill in.
        g.Idle(() => gm.GS != GameState.Play);
        g.Do("wait 2");
        Assert.Equal(("0", "0"), (Text("GoldTxt"), Text("KillTxt")));
        Assert.True(Active("ExtraAds"));
        // The extra ad adds three more Box2, from 3 to 6, and its button goes away, so it is
        // offered once.
        g.Do("click ExtraAds");
        Assert.Equal(6, PlayerPrefs.GetInt("Box2"));
        Assert.False(Active("ExtraAds"));
    }

    [Fact]
    public void Donations()
    {
        using Game g = Menu();
        // the store is static and an earlier game's Purchaser may hold it: drop it and reload, so that this
        // scene's Purchaser.Start opens the store as in a fresh process (see the report on Purchaser.cs)
        Game.Find<Purchaser>().OnInitialized(null, null);
        g.Do("click CheatStage", "wait 1");
        // Printed keeps only these taps' output, which is where Purchaser's purchase failures and
        // the restore result appear.
        string o = Printed(g, "click Open_Donation", "click Buy_Donate_1k", "click Buy_Donate_5k", "click Buy_Donate_9k", "click RestorePurchases");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'yasuo_donate_1k'", o);
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'yasuo_donate_9k'", o);
        Assert.Contains("RestorePurchases FAIL", o);
        // A declined purchase leaves the donation window open and never shows the thanks window.
        Assert.True(Active("Menu_Donation"));
        Assert.False(Active("Menu_Thanks"));
    }

    [Fact]
    public void Options()
    {
        using Game g = Menu();
        GameManager gm = Game.Find<GameManager>();
        // Each control tap flips its setting, stored as 1 for on and 0 for off. The first taps
        // turn sound and vibration off, and every AudioSource in AllAudios goes silent.
        g.Do("click Open_Option", "click SoundControl", "click VibrationControl");
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(0, PlayerPrefs.GetInt("Vibration"));
        Assert.NotEmpty(gm.AllAudios);
        Assert.All(gm.AllAudios, a => Assert.Equal(0f, a.volume));
        g.Do("click SoundControl");
        // Sound back on restores a volume of 0.5 on each source, not the full volume of 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.All(gm.AllAudios, a => Assert.Equal(0.5f, a.volume));
        g.Do("click CreditOpen");
        Assert.True(Active("Credits") && !Active("Options"));
        // While the rating is unanswered, EscapeApp opens the app-rating prompt instead of
        // quitting.
        g.Do("click OptionOpen", "click EscapeApp");
        Assert.True(Active("Menu_AppRating"));
        Assert.False(Engine.QuitRequested);
        // Answering yes grants five Box0 and closes the options menu.
        g.Do("click AppRating_Yes");
        Assert.Equal(5, PlayerPrefs.GetInt("Box0"));
        Assert.False(Active("Menu_Option"));
        g.Do("key escape", "key escape", "click ExitApp");   // the popup, the exit window: answered, it quits at once
        Assert.False(Active("Menu_AppRating"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void LanguageTextsAndGuides()
    {
        using Game g = Menu("SelectKorean", ("Lv", 20));
        // The labels follow row 1 once Korean is chosen. The NotEqual check makes sure the Korean
        // and English texts differ, so a label left in English would fail.
        Assert.Equal(Info(1, "Skin"), Text("Open_Skin"));
        Assert.NotEqual(Info(0, "Skin"), Text("Open_Skin"));
        Assert.Equal(Info(1, "Style"), Text("Open_Stance"));
        Assert.Equal(Info(1, "Sound"), Text("SoundControl"));
        g.Do("click Open_Potion");
        Assert.Equal(Info(1, "Potion_ATR"), Text("PotionInfoTxt"));
        g.Do("click Close_Potion");
        g.Do("click RunMainGuide");
        Assert.Equal(Info(1, "Guide_Main0"), Text("Guide_Main0"));
        g.Do("click Close_Guide_Main", "click Open_Item", "click RunItemGuide");
        Assert.Equal(Info(1, "Guide_ATR"), Text("ItemGuide_ATR"));
        g.Do("click Close_Item", "click Open_Box", "click RunBoxGuide");
        // This guide text is compared with a fixed string rather than looked up in InfoTable.
        Assert.Equal("상자를 열어 RP, 골드, 대나무를 얻으세요.", Text("BoxGuideTxt"));
        g.Do("click Close_Box", "click Open_Endless", "click EndlessGuide");
        // For both the endless and the rebirth guides, the guide button leaves page 1 shown and
        // page 0 hidden.
        Assert.True(Active("EndlessGuide1") && !Active("EndlessGuide0"));
        g.Do("click Close_Endless", "click Button_Rebirth", "click RebirthGuide");
        Assert.True(Active("RebirthGuide1") && !Active("RebirthGuide0"));
        Assert.Equal(Info(1, "Rebirth"), Text("Rebirth_RebirthTxt"));
        Assert.Equal("20", Text("Rebirth_NeedLevelTxt"));
    }

    [Fact]
    public void Map()
    {
        using Game g = Menu(("ClearStage", 29), ("RP", 400));
        MapManager map = Game.Find<MapManager>();
        g.Do("click Open_Map", "click NextWorld");
        Assert.Equal("World - 1", Text("WorldTxt"));
        Assert.False(Active("Menu_UnlockWorld"));       // 29 of 30 stages cleared
        g.Do("click CheatStage", "click Open_Map", "click NextWorld");
        // CheatStage cleared all: the unlock window asks 300 RP
        Assert.Equal("300", Text("UnlockCostTxt"));
        // The unlock pays 300 of the 400 RP, leaving 100, and moves the map to world 2.
        g.Do("click DoUnlockWorld");
        Assert.Equal(100, PlayerPrefs.GetInt("RP"));
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockWorld"));
        Assert.Equal("World - 2", Text("WorldTxt"));
        Assert.True(Active("World2") && !Active("World1"));
        g.Do("click PrevWorld", "click NextWorld");
        Assert.Equal("World - 2", Text("WorldTxt"));
        g.Do("click RunExtreme", "click RunBlind", "click Close_Map");
        // Worlds are stored counting from 0, so world 2 is saved as 1 in both UnlockWorld and
        // CurrentWorld. Closing the map keeps it, and the reopened map shows world 2.
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentWorld"));
        GameManager gm = Game.Find<GameManager>();
        Assert.True(gm.Extreme && gm.Blind);
        g.Do("click Open_Map");
        Assert.True(Active("World2"));
        // Stage 31, the first of world 2, starts in blind mode without the attack range bar and in
        // extreme mode with monsters at 1.5 times their base speed.
        g.Do("click Stage31", "click StageStart", "wait 2");
        Assert.False(Active("AttackRangeBar"));
        Assert.Equal(gm.MonsterSPeedOrigin * 1.5f, gm.MonsterSpeed, 3);
    }

    [Fact]
    public void StageSelectAndEnter()
    {
        using Game g = Menu(("ClearStage", 1), ("Bamboo", 0));
        GameManager gm = Game.Find<GameManager>();
        // With one stage cleared, stage 3 is locked and its tap opens nothing, while stage 2 opens
        // the entry window.
        g.Do("click Open_Map", "click Stage3");
        Assert.False(Active("Menu_StageEnter"));
        g.Do("click Stage2");
        Assert.Equal("Stage 2", Text("Enter_StageNum"));
        // The goal shown is row 2's Wave value times 5; with 4 waves, for instance, it would read
        // 20.
        Assert.Equal(((int)CSVReader.Read("SpawnTable")[2]["Wave"] * 5).ToString(), Text("Enter_GoalInfo"));
        Assert.Equal(Info(0, "Goal"), Text("Enter_Goal"));
        g.Do("click StageStart", "wait 2");
        // Without bamboo, StageStart opens the bamboo store instead and the game stays in the
        // Start state.
        Assert.True(Active("Menu_BambooStore"));
        Assert.Equal(GameState.Start, gm.GS);
        g.Do("click CheatRP", "click BuyBamboo", "click StageStart");
        Assert.Equal(9, PlayerPrefs.GetInt("Bamboo"));
        g.Do("wait 2");
        Assert.Equal(2, gm.Stage);
        Assert.NotEqual(GameState.Start, gm.GS);
        Assert.False(Active("MainUI"));
    }

    [Fact]
    public void AchievementsAndLeaderboards()
    {
        // back from an endless run that reached rank 2: the menu gives its reward and keeps it as top_rank
        using Game g = Menu(("ClearStage", 1), ("Have_Skin1", 1), ("TotalLevel", 12), ("TotalKill", 345), ("Rank", 2));
        // Close_Reward dismisses the rank reward window that Rank 2 opens on arrival. The social
        // service here prints each report, so Printed's text holds the achievement and leaderboard
        // ids.
        string o = Printed(g, "click Close_Reward", "click AcivementCheck", "click RankingCheck");
        Assert.Contains("ACHIEVEMENT_ID_FIRST_CLEAR", o);
        Assert.Contains("ACHIEVEMENT_ID_SKIN_1", o);
        Assert.DoesNotContain("ACHIEVEMENT_ID_SKIN_2", o);
        Assert.Contains("ACHIEVEMENT_ID_RANK_2", o);
        Assert.DoesNotContain("ACHIEVEMENT_ID_RANK_1", o);
        Assert.Contains("score 12 on LEADERBOARD_ID_TOTAL_LEVEL", o);
        Assert.Contains("score 345 on LEADERBOARD_ID_KILLER", o);
    }

    [Fact]
    public void DeveloperButtons()
    {
        using Game g = Menu();
        g.Do("click CheatRP", "click CheatLvUp");
        Assert.Equal(100000, PlayerPrefs.GetInt("RP"));
        Assert.Equal(100000, PlayerPrefs.GetInt("Gold"));
        Assert.Equal("100000", Text("Txt_Gold"));
        Assert.Equal(2, PlayerPrefs.GetInt("Lv"));
        Assert.Equal(2, PlayerPrefs.GetInt("TotalLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("Box0"));
        Assert.Equal("2", Text("Txt_Level"));
        g.Do("click ClearMoney");
        Assert.Equal(0, PlayerPrefs.GetInt("RP") + PlayerPrefs.GetInt("Gold"));
        Assert.Equal("0", Text("Txt_RP"));
        g.Do("click CheatStage", "wait 1");
        Assert.Equal(150, Game.Find<GameManager>().ClearStage);
        // ClearData erases FirstStart along with the other saves and loads the title scene.
        g.Do("click ClearData");
        Assert.Equal("Scene_Title", Engine.SceneName);
        Assert.False(PlayerPrefs.HasKey("FirstStart"));
    }

    [Fact]
    public void EscapeOnAScreen()
    {
        using Game g = Menu(("ClearStage", 1));
        g.Do("key escape");                            // the popup is the top window
        Assert.False(Active("Popup_CrossPromotion"));
        Assert.False(Active("Menu_Exit"));
        // Each escape closes only the topmost window: first the box guide, then the box menu, and
        // with nothing left open it brings up the exit window.
        g.Do("click Open_Box", "click RunBoxGuide", "key escape");
        Assert.False(Active("Guide_Box"));
        Assert.True(Active("Menu_Box"));
        g.Do("key escape", "key escape");
        Assert.False(Active("Menu_Box"));
        Assert.True(Active("Menu_Exit"));
        g.Do("click ExitApp");
        Assert.True(Active("Menu_AppRating"));
        g.Do("key escape");                            // the prompt alone
        Assert.False(Active("Menu_AppRating"));
        Assert.True(Active("Menu_Exit"));
        g.Do("key escape");
        Assert.False(Active("Menu_Exit"));
        GameManager gm = Game.Find<GameManager>();
        // Entering stage 2 and waiting four seconds puts the game in Play. Escape there pauses it,
        // opens the pause menu and stops time by setting timeScale to 0.
        g.Do("click Open_Map", "click Stage2", "click StageStart", "wait 4");
        Assert.Equal(GameState.Play, gm.GS);
        g.Do("key escape");
        Assert.Equal(GameState.Pause, gm.GS);
        Assert.True(Active("Menu_Pause"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void RankReward()
    {
        using Game g = Menu(("Rank", 3));
        Assert.True(Active("Menu_Reward"));
        Assert.Equal(1, PlayerPrefs.GetInt("Box1"));
        Assert.Equal("x1", Text("Reward_Number"));
        // Rank holds the last endless result and is cleared to 0 once rewarded, while top_rank
        // keeps the highest rank so far, 3 here.
        Assert.Equal(0, PlayerPrefs.GetInt("Rank"));
        Assert.Equal(3, PlayerPrefs.GetInt("top_rank"));
        Assert.Equal("Gold", Text("RankTxt"));
        PlayerPrefs.SetInt("Rank", 1);                 // back from another endless run with a lower rank
        g.Do("click Close_Reward", "click CheatStage", "wait 1");
        // The lower rank 1 still pays its own reward, one Box0 once CheatStage reloads the menu,
        // but top_rank and its Gold label stay at 3.
        Assert.Equal(1, PlayerPrefs.GetInt("Box0"));
        Assert.Equal(3, PlayerPrefs.GetInt("top_rank"));
        Assert.Equal("Gold", Text("RankTxt"));
        Assert.Equal(1, PlayerPrefs.GetInt("RankReward"));
        SceneManager.LoadScene("Scene_Title");          // the app starts again before the next reward time
        g.Do("wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("RankReward"));
    }
}
