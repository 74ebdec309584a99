/*
 * The rules and branches the jobs rest on: stage clear against failure and the stage rate, rank-up by kills,
 * box odds and the jackpot counter, an item's base item, the refill arithmetic, CSVReader's typing, pool reuse,
 * pause and the time scale, a refused and a paid purchase (through a paying store of the tests' own).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CompleteProject;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    // a first start whose saves are set up (by save) after the title's first-start values and before the menu loads
    static Game Start(Action save)
    {
        Game g = new Game();
        g.Do("click TitleButton");
        save();
        g.Do("click SelectEnglish", "click CartoonNext", "click CartoonNext", "click CartoonNext", "click CartoonNext", "wait 1");
        return g;
    }

    // from the menu into a stage, through its countdown
    static GameManager Play(Game g, int stage)
    {
        g.Do("click Open_Map", "click Stage" + stage, "click StageStart", "wait 4");
        return Game.Find<GameManager>();
    }

    static int P(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    static bool Shown(string name)
    {
        return Game.Obj(name).activeInHierarchy;
    }

    // strikes whatever comes in range, side by side, until done
    static void Fight(Game g, Func<bool> done)
    {
        GameManager gm = Game.Find<GameManager>();
        BoxMove r = Game.Get<BoxMove>("AttackButton_Right"), l = Game.Get<BoxMove>("AttackButton_Left");
        for (int i = 0; i < 5000 && !done(); i++)
        {
            g.Do(gm.PM.PS != PlayerState.Stand ? "wait 0.05"
                : r.ClosestEnemy_R != null ? "tap AttackButton_Right"
                : l.ClosestEnemy_L != null ? "tap AttackButton_Left" : "wait 0.05");
        }
    }

    static void Idle(Game g, Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            g.Do("wait 0.1");
        }
    }

    [Fact]
    public void StageClearAgainstFailureAndRate()
    {
        using Game g = Start(() => PlayerPrefs.SetInt("ClearStage", 1));
        GameManager gm = Play(g, 2);
        Idle(g, () => gm.GS != GameState.Play);         // no strikes: the hearts run out
        Assert.Equal(GameState.Over, gm.GS);
        Assert.Equal(0, gm.StageRate);
        g.Do("wait 3");
        Assert.True(Shown("FailedUI"));
        Assert.False(Shown("ClearUI"));
        Assert.Equal(0, P("Stage2Rate"));
        Assert.Equal(1, P("ClearStage"));
        Assert.Equal(9, P("Bamboo"));

        g.Do("click Button_ReStart_Failed", "wait 4");  // the same stage again
        gm = Game.Find<GameManager>();
        Assert.Equal(GameState.Play, gm.GS);
        g.Do("tap AttackButton_Right");                 // nothing in range yet: a miss ends the full combo
        Idle(g, () => gm.PM.HP < 2);                    // half the hearts lost ends the no-damage mark
        Fight(g, () => gm.GS != GameState.Play);
        Assert.Equal(GameState.Clear, gm.GS);
        Assert.Equal(1, gm.StageRate);
        g.Do("wait 6");
        Assert.Equal(new[] { true, false, false }, new[] { "Star0", "Star1", "Star2" }.Select(Shown));
        Assert.False(Shown("NoDamage") || Shown("FullCombo"));
        Assert.Equal(1, P("Stage2Rate"));
        Assert.Equal(2, P("ClearStage"));
        Assert.Equal(9, P("Bamboo"));                   // spent another, a first clear gives one back
    }

    [Fact]
    public void RankUpByKillsInEndless()
    {
        using Game g = new Game();
        g.ToMenu().Do("click Open_Endless", "click EndlessStart", "wait 4");
        GameManager gm = Game.Find<GameManager>();
        Assert.Equal(50, gm.RankKills[0]);
        Fight(g, () => gm.KillCount >= 49);
        Assert.Equal(0, gm.Rank);
        Assert.Equal(0, P("Rank"));
        Fight(g, () => gm.KillCount >= 50);
        Assert.Equal(50, gm.KillCount);
        Assert.Equal(1, gm.Rank);
        Assert.Equal(1, P("Rank"));
        Assert.Equal("Rank_1", Game.Get<Image>("RankIcon_Play").sprite.name);
    }

    // A full jackpot counter (10) forces the big band: Box2 (RP only) pays 200-349 and takes 5 off the counter.
    // Box0: RP, gold or bamboo alike, each amount from its band by RewardChance (80 / 850 / 70 in 1000); a big
    // prize resets the counter, any other adds one.
    [Fact]
    public void BoxOddsAndJackpot()
    {
        using Game g = Start(() =>
        {
            PlayerPrefs.SetInt("Box0", 15);
            PlayerPrefs.SetInt("Box2", 1);
            PlayerPrefs.SetInt("JackPotCount", 10);
        });
        g.Do("click Open_Box", "click Set2", "click Open_Menu_OpenBox", "click OpenBox", "click OpenBox", "click Escape");
        Assert.Equal(990, Game.Find<BoxManager>().RewardChance);
        Assert.InRange(P("RP"), 200, 349);
        Assert.Equal(5, P("JackPotCount"));
        Assert.Equal(0, P("Box2"));

        g.Do("click Set0");
        var kinds = new HashSet<string>();
        bool forced = false;
        for (int i = 0; i < 15; i++)
        {
            int rp = P("RP"), gold = P("Gold"), bamboo = P("Bamboo"), jp = P("JackPotCount");
            g.Do("click Open_Menu_OpenBox", "click OpenBox", "click OpenBox", "click Escape");
            int dr = P("RP") - rp, dg = P("Gold") - gold, db = P("Bamboo") - bamboo;
            Assert.Equal(1, new[] { dr, dg, db }.Count(d => d != 0));
            string kind = dr != 0 ? "RP" : dg != 0 ? "Gold" : "Bamboo";
            kinds.Add(kind);
            Assert.InRange(dr + dg + db, kind == "Gold" ? 20 : 1, kind == "Gold" ? 249 : kind == "RP" ? 14 : 4);
            bool big = dr >= 11 || dg >= 100;
            Assert.Equal(big ? 0 : jp + 1, P("JackPotCount"));
            if (jp >= 10 && kind != "Bamboo")
            {
                Assert.True(big);
                forced = true;
            }
        }
        Assert.Equal(3, kinds.Count);
        Assert.True(forced);
        Assert.Equal(0, P("Box0"));
    }

    [Fact]
    public void ItemNeedsItsBaseItem()
    {
        using Game g = Start(() => PlayerPrefs.SetInt("Gold", 6000));
        g.Do("click Open_Item", "click ShopItem2", "click ConfirmItem");   // Rice Cake needs the Corn (item 1)
        Assert.Equal(0, P("Have_Item2"));
        Assert.Equal(6000, P("Gold"));
        Assert.True(Shown("ItemShop_Locker"));
        g.Do("click ShopItem1", "click ConfirmItem");                      // Corn needs the Bamboo Stick, owned
        Assert.Equal(1, P("Have_Item1"));
        g.Do("click ShopItem2");
        Assert.False(Shown("ItemShop_Locker"));
        g.Do("click ConfirmItem");
        Assert.Equal(1, P("Have_Item2"));
        Assert.Equal(6000 - 500 - 2000, P("Gold"));
        Assert.Equal(0, P("CurrentItem"));
    }

    // 25 minutes past the refill time with a 10-minute cool time: 25 / 10 + 1 = 3 each, capped at the origin (10, 7)
    [Theory]
    [InlineData(3, 5, 6, 7)]
    [InlineData(8, 2, 10, 5)]
    public void RefillArithmetic(int bamboo, int key, int bambooAfter, int keyAfter)
    {
        using Game g = Start(() =>
        {
            PlayerPrefs.SetInt("Bamboo", bamboo);
            PlayerPrefs.SetInt("Key", key);
            PlayerPrefs.SetString("ReFillTime", DateTime.Now.AddMinutes(-25).ToBinary().ToString());
        });
        g.Do("wait 1");
        Assert.Equal(bambooAfter, P("Bamboo"));
        Assert.Equal(keyAfter, P("Key"));
        Assert.Equal("x" + bambooAfter, Game.Get<Text>("Txt_Bamboo").text);
        Assert.Equal(keyAfter + "/7", Game.Get<Text>("Txt_Key").text);
        double next = (DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("ReFillTime"))) - DateTime.Now).TotalMinutes;
        Assert.InRange(next, 9.5, 10);
        g.Do("wait 3");                                 // the next one only after another cool time
        Assert.Equal(bambooAfter, P("Bamboo"));
        Assert.Equal(keyAfter, P("Key"));
    }

    // the numbers are read the same under a culture that writes decimals with a comma (as pt-BR and es do)
    [Fact]
    public void CsvTyping()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
        try
        {
            var spawn = CSVReader.Read("SpawnTable");
            Assert.Equal(3, spawn[0]["Wave"]);
            Assert.Equal(5f, spawn[0]["Speed"]);
            Assert.Equal(6.1f, spawn[302]["Speed"]);
            Assert.Equal(100, spawn[0]["Warrior"]);
            var items = CSVReader.Read("ItemTable");
            Assert.Equal(0f, items[0]["ATR"]);             // "0.0" is a float, not an int
            Assert.Equal(0.2f, items[1]["ATR"]);
            Assert.Equal(2000, items[2]["Cost"]);
            var info = CSVReader.Read("InfoTable");
            Assert.Equal(5, info.Count);
            Assert.Equal("Defeat as many as you can", info[0]["EndlessGoal"]);
            Assert.Equal("Corn", CSVReader.Read("ItemName")[1]["0"]);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void KilledMonstersAreReusedForLaterSpawns()
    {
        using Game g = Start(() => PlayerPrefs.SetInt("ClearStage", 1));
        GameManager gm = Play(g, 2);
        List<GameObject> warriors = Engine.SceneObjects.Where(o => o.name == "Warrior(Clone)").ToList();
        Assert.Equal(8, warriors.Count);
        Fight(g, () => gm.GS != GameState.Play);
        Assert.Equal(GameState.Clear, gm.GS);
        Assert.Equal(10, gm.KillCount);                 // ten spawned from eight objects
        Assert.Equal(warriors, Engine.SceneObjects.Where(o => o.name == "Warrior(Clone)"));
    }

    [Fact]
    public void PauseStopsTimeAndMonsters()
    {
        using Game g = Start(() => PlayerPrefs.SetInt("ClearStage", 1));
        GameManager gm = Play(g, 2);
        Func<string> field = () => string.Join(" ", gm.PM.AllEnemys.Where(e => e.activeInHierarchy).Select(e => e.transform.position.x));
        Idle(g, () => gm.PM.AllEnemys.Length > 0);
        g.Do("suspend");
        Assert.Equal(GameState.Pause, gm.GS);
        Assert.Equal(0f, Time.timeScale);
        string frozen = field();
        float time = Time.time;
        g.Do("wait 2", "resume", "wait 1");             // back from the background: still paused, for the player
        Assert.Equal(frozen, field());
        Assert.Equal(time, Time.time);
        Assert.True(Shown("Menu_Pause"));
        g.Do("click Button_UnPause", "wait 0.5");
        Assert.Equal(GameState.Play, gm.GS);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("Menu_Pause"));
        Assert.NotEqual(frozen, field());
    }

    // a store that pays for every purchase
    class PayingStore : IStoreController, IExtensionProvider
    {
        public Purchaser listener;
        public ProductCollection products { get; } = new ProductCollection();

        public void InitiatePurchase(Product product)
        {
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return default;
        }
    }

    [Fact]
    public void PurchaseRefusedThenPaid()
    {
        using Game g = new Game();
        g.ToMenu().Do("click Open_Donation");
        string saves = g.Do("prefs");
        string said = Log(() => g.Do("click Buy_Donate_1k"));
        Assert.Contains("OnPurchaseFailed", said);
        Assert.Contains("yasuo_donate_1k", said);
        Assert.True(Shown("Menu_Donation"));
        Assert.False(Shown("Menu_Thanks"));
        Assert.Equal(saves, g.Do("prefs"));

        Purchaser purchaser = Game.Find<Purchaser>();
        PayingStore store = new PayingStore { listener = purchaser };
        store.products.all.Add(new Product(new ProductDefinition(Purchaser.kProductID_Donate5k, ProductType.Consumable)));
        purchaser.OnInitialized(store, store);
        try
        {
            g.Do("click Buy_Donate_5k");
            Assert.False(Shown("Menu_Donation"));
            Assert.True(Shown("Menu_Thanks"));
        }
        finally
        {
            purchaser.OnInitialized(null, null);   // the controller is static: the next Purchaser.Start sets the unpaid store again
        }
    }

    static string Log(Action act)
    {
        var o = Console.Out;
        var w = new System.IO.StringWriter();
        Console.SetOut(w);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(o);
        }
        return w.ToString();
    }
}
