/* Jobs 3-12: the main menu, from a save made at the first start. */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests of the main menu, driven through Game. Menu clicks past the title and writes the given
/// save values into PlayerPrefs before ToMenu loads the menu. The tests then press menu buttons by
/// object name and compare PlayerPrefs with what the screen shows, using Txt for text and On for
/// visibility. Play enters stage 1 from the map, so the tests can check that menu choices carry
/// into play through PlayerManager, ActiveSkill and GameManager.
/// </summary>
public class MenuTests
{
    // a first start whose save is then changed (before Scene_Play loads): title, save, language, cartoon, menu
    static Game Menu(params (string key, object value)[] save)
    {
        // The values are written after the title click and before ToMenu, so the menu reads them
        // when it loads.
        Game g = new Game();
        g.Do("click TitleButton");
        foreach (var (k, v) in save)
        {
            // Only a boxed int goes through SetInt. Anything else is stored as its ToString text,
            // for example the long from DateTime.ToBinary in RefillAndRewardTimers.
            if (v is int i)
            {
                PlayerPrefs.SetInt(k, i);
            }
            else
            {
                PlayerPrefs.SetString(k, v.ToString());
            }
        }
        return g.ToMenu();
    }

    /// <summary>
    /// Reads the text of the UI Text component on the object with that name.
    /// </summary>
    static string Txt(string name) => Game.Get<Text>(name).text;

    /// <summary>
    /// activeInHierarchy is false if the object or any of its parents is inactive, so an object
    /// under a hidden window counts as not shown.
    /// </summary>
    static bool On(string name) => Game.Obj(name).activeInHierarchy;

    // stage 1 from the map, up to its Ready
    static PlayerManager Play(Game g)
    {
        // The wait lets the stage reach its Ready state before the PlayerManager is read.
        g.Do("click Open_Map", "click Stage1", "click StageStart", "wait 1.7");
        return Game.Find<PlayerManager>();
    }

    [Fact]
    public void MenuOpensWithTheSavedProgress()
    {
        using Game g = Menu(("Gold", 1234), ("RP", 56), ("Lv", 20), ("StatPoint", 2), ("Bamboo", 4), ("Key", 3), ("top_rank", 2));
        // Bamboo is shown with an "x" in front and Key as a count over 7. A saved top_rank of 2
        // gives the text "Silver" and the Rank_2 icon.
        Assert.Equal(new[] { "1234", "56", "20", "2", "x4", "3/7", "Silver" },
            new[] { Txt("Txt_Gold"), Txt("Txt_RP"), Txt("Txt_Level"), Txt("Txt_StatPoint"), Txt("Txt_Bamboo"), Txt("Txt_Key"), Txt("RankTxt") });
        Assert.Equal("Rank_2", Game.Get<Image>("RankIcon").sprite.name);
        Assert.True(On("Button_Rebirth") && On("Button_Plus") && On("Tutorial_Arrow") && !On("SceneCover"));
        Assert.True(On("Popup_CrossPromotion"));
        // Clicking GoToApp closes the promotion popup and records the click in the save.
        g.Do("click GoToApp");
        Assert.False(On("Popup_CrossPromotion"));
        Assert.Equal(1, PlayerPrefs.GetInt("reply_alba_clicked"));

        using Game h = Menu(("ReStartStage", 1), ("ReStartStageNum", 2));
        h.Do("wait 1");
        GameManager gm = Game.Find<GameManager>();
        Assert.Equal((2, GameState.Ready, 9), (gm.Stage, gm.GS, PlayerPrefs.GetInt("Bamboo")));
    }

    [Fact]
    public void RefillAndRewardTimers()
    {
        // 25 minutes ago, stored in the ToBinary form. With it, Bamboo goes from 3 to 6, Key rises
        // from 6 only to its 7, and the pending rank reward is taken, leaving RankReward at 0.
        long past = DateTime.Now.AddMinutes(-25).ToBinary();
        using (Game g = Menu(("Bamboo", 3), ("Key", 6), ("ReFillTime", past), ("RankReward", 1), ("RewardTime", past)))
        {
            g.Do("wait 1.5");
            Assert.Equal((6, 7, 0), (PlayerPrefs.GetInt("Bamboo"), PlayerPrefs.GetInt("Key"), PlayerPrefs.GetInt("RankReward")));
            Assert.Equal(("x6", "7/7"), (Txt("Txt_Bamboo"), Txt("Txt_Key")));
            Assert.Matches("^0[89]:[0-5][0-9]$", Txt("ReFillTimeTxt"));
        }
        // The same elapsed time from Bamboo 9 stops at 10, and the timer then shows FULL instead
        // of a countdown.
        using (Game g = Menu(("Bamboo", 9), ("ReFillTime", past)))
        {
            g.Do("wait 1.5");
            Assert.Equal((10, "FULL"), (PlayerPrefs.GetInt("Bamboo"), Txt("ReFillTimeTxt")));
        }
    }

    [Fact]
    public void BuyBambooAndKeys()
    {
        using Game g = Menu(("RP", 70));
        // With 70 RP, the two purchases together cost 50, leaving RP 20, Bamboo 20 and Key 14. The
        // key text "14/7" shows the count can go past the 7 it is shown against.
        g.Do("click Open_Bamboo", "click BuyBamboo", "click Open_Key", "click BuyKey");
        Assert.Equal((20, 20, 14), (PlayerPrefs.GetInt("RP"), PlayerPrefs.GetInt("Bamboo"), PlayerPrefs.GetInt("Key")));
        Assert.Equal(("20", "x20", "14/7"), (Txt("Txt_RP"), Txt("Txt_Bamboo"), Txt("Txt_Key")));
        Assert.False(On("Menu_BambooStore") || On("Menu_KeyStore"));
        // With 20 RP left, a second key purchase changes nothing and the key store stays open.
        g.Do("click Open_Key", "click BuyKey");
        Assert.Equal((20, 14), (PlayerPrefs.GetInt("RP"), PlayerPrefs.GetInt("Key")));
        Assert.True(On("Menu_KeyStore"));
    }

    [Fact]
    public void Stats()
    {
        using Game g = Menu(("StatPoint", 3), ("GoldLevel", 5), ("RPLevel", 3));
        g.Do("click Button_Plus");
        // The saved levels are set before the stat window opens, so a stat already at its cap
        // shows no button from the start.
        Assert.True(On("LvUp_ATR") && On("LvUp_Hp") && On("LvUp_Gold") && !On("LvUp_RP"));   // RP past its cap
        g.Do("click LvUp_Gold", "click LvUp_Gold");                                          // the press that reaches the cap hides it
        // Two clicks raise GoldLevel only from 5 to 6 and spend one point, because the first press
        // hides the button.
        Assert.Equal((2, 6), (PlayerPrefs.GetInt("StatPoint"), PlayerPrefs.GetInt("GoldLevel")));
        g.Do("click LvUp_ATR", "click LvUp_Hp");
        Assert.Equal((0, 1, 1), (PlayerPrefs.GetInt("StatPoint"), PlayerPrefs.GetInt("ATRLevel"), PlayerPrefs.GetInt("HpLevel")));
        Assert.Equal(("0", "39", "x3"), (Txt("Stat_Point"), Txt("Stat_ATR"), Txt("Stat_HP")));
        // Once the points reach 0, the plus buttons are hidden, together with the menu's
        // Button_Plus.
        Assert.False(On("Button_Plus") || On("LvUp_ATR") || On("LvUp_Gold"));
        g.Do("click Close_Stat");
        PlayerManager pm = Play(g);
        // The stat levels spent in the menu show up in play: HpLevel 1 gives 3 hearts, ATRLevel 1
        // gives a range of 3.9, and GoldLevel 6 with RPLevel 3 give chances of 35 and 3.
        Assert.Equal(3, pm.MaxHP);
        Assert.Equal(3.9f, pm.AttackRange, 3);
        Assert.Equal((35, 3), (pm.GoldChance, pm.RPChance));
    }

    [Fact]
    public void Rebirth()
    {
        using Game g = Menu(("Lv", 20), ("RP", 1000), ("StatPoint", 1));
        g.Do("click Button_Plus", "click LvUp_ATR", "click Close_Stat", "click Button_Rebirth");   // a point spent stays spent
        // Rebirth asks for level 20 and 750 RP, so 1000 RP leaves 250 after it.
        Assert.Equal(("20", "750"), (Txt("Rebirth_NeedLevelTxt"), Txt("Rebirth_NeedRPTxt")));
        g.Do("click Rebirth");
        // Lv goes back to 1. StatPoint is 1 again, while the ATR point spent before is not
        // refunded.
        Assert.Equal((250, 1, 1, 1), (PlayerPrefs.GetInt("RP"), PlayerPrefs.GetInt("Lv"), PlayerPrefs.GetInt("StatPoint"), PlayerPrefs.GetInt("RebirthCount")));
        Assert.Equal("WhiteCover", Game.Get<Image>("SceneCover").sprite.name);
        g.Do("wait 1");
        MainManager mm = Game.Find<MainManager>();
        // After the white cover, the menu reloads with RebirthCount 1 and a NeedLevel of 25, so
        // the next rebirth needs a higher level. At level 1 the rebirth button is hidden.
        Assert.Equal((1, 25, "1"), (mm.RebirthCount, mm.NeedLevel, Txt("Txt_Level")));
        Assert.True(On("Button_Plus") && !On("Button_Rebirth"));
    }

    [Fact]
    public void Stances()
    {
        using Game g = Menu(("RP", 1000));
        g.Do("click Open_Stance", "click Stance3");
        Assert.Equal("800", Txt("Stance_Cost"));
        // The first confirm only buys: 1000 - 800 leaves 200, and CurrentStance stays 0. The
        // second confirm equips the stance and switches the button's sprite.
        g.Do("click ConfirmStance");
        Assert.Equal((200, 1, 0), (PlayerPrefs.GetInt("RP"), PlayerPrefs.GetInt("Have_Stance3"), PlayerPrefs.GetInt("CurrentStance")));
        g.Do("click ConfirmStance");
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentStance"));
        Assert.Equal("Confirm_2", Game.Get<Image>("ConfirmStance").sprite.name);
        g.Do("click Close_Stance");
        // With stance 3 equipped, the player starts stage 1 with 3 hearts.
        Assert.Equal(3, Play(g)._HP);
    }

    [Fact]
    public void Skills()
    {
        using Game g = Menu(("RP", 500));
        g.Do("click Open_Skill", "click Skill1");
        Assert.Equal("200", Txt("Skill_Cost"));
        // Two confirms buy and then equip skill 1 (500 - 200 = 300). The choice reaches play as
        // ActiveSkill.CurrentSkill.
        g.Do("click ConfirmSkill", "click ConfirmSkill");
        Assert.Equal((300, 1, 1), (PlayerPrefs.GetInt("RP"), PlayerPrefs.GetInt("Have_Skill1"), PlayerPrefs.GetInt("CurrentSkill")));
        g.Do("click Close_Skill");
        Play(g);
        Assert.Equal(1, Game.Find<ActiveSkill>().CurrentSkill);
    }

    [Fact]
    public void Skins()
    {
        using Game g = Menu(("RP", 500));
        g.Do("click Open_Skin", "click Skin1");
        Assert.Equal("100", Txt("Skin_Cost"));
        // Two confirms buy and then equip skin 1 (500 - 100 = 400). Equipping it right away swaps
        // the player's animator controller, named by skin and stance, and the color of the effect.
        g.Do("click ConfirmSkin", "click ConfirmSkin");
        Assert.Equal((400, 1, 1), (PlayerPrefs.GetInt("RP"), PlayerPrefs.GetInt("Have_Skin1"), PlayerPrefs.GetInt("CurrentSkin")));
        GameManager gm = Game.Find<GameManager>();
        Assert.Equal("Skin_1Stance_0", gm.PlayerAni.runtimeAnimatorController.name);
        Assert.Equal(new Color(1, 0.4f, 0), gm.PM.Eff.startColor);
    }

    [Fact]
    public void ItemsShop()
    {
        using Game g = Menu(("Gold", 600));
        // Item 2 is locked: the locker is shown, and the confirm spends no gold and gives nothing.
        g.Do("click Open_Item", "click ShopItem2", "click ConfirmItem");
        Assert.True(On("ItemShop_Locker"));
        Assert.Equal((600, 0), (PlayerPrefs.GetInt("Gold"), PlayerPrefs.GetInt("Have_Item2")));
        g.Do("click ShopItem1");
        Assert.Equal(("Corn", "500", "2"), (Txt("ItemShop_Name"), Txt("ItemShop_Cost"), Txt("ItemShop_ATR")));
        // Corn costs 500 of the 600 gold and is equipped by the second confirm. In play the range
        // is 3.9 with no ATR level saved.
        g.Do("click ConfirmItem", "click ConfirmItem");
        Assert.Equal((100, 1, 1), (PlayerPrefs.GetInt("Gold"), PlayerPrefs.GetInt("Have_Item1"), PlayerPrefs.GetInt("CurrentItem")));
        g.Do("click Close_Item");
        Assert.Equal(3.9f, Play(g).AttackRange, 3);
    }

    [Fact]
    public void EquipmentUpgrade()
    {
        using Game g = Menu(("RP", 1000));
        g.Do("click Open_Item", "click Button_Upgrade", "click Equip_boots");
        Assert.Equal("100", Txt("Equip_Cost"));
        // Two LvUp clicks take only one level's cost, 100 of the 1000 RP.
        g.Do("click LvUp", "click LvUp");
        Assert.Equal(900, PlayerPrefs.GetInt("RP"));
        g.Do("wait 1");
        // After the upgrade settles, boots is at level 1, its stat reads +2%, and the next level
        // costs 200.
        Assert.Equal((1, "+2%", "200"), (PlayerPrefs.GetInt("boots"), Txt("Equip_Stat"), Txt("Equip_Cost")));
        Assert.StartsWith("+1 ", Txt("Equip_Lv"));
        g.Do("click Close_Equipment", "click Close_Item");
        // Boots level 1 alone gives a gold chance of 7 in play.
        Assert.Equal(7, Play(g).GoldChance);
    }
}
