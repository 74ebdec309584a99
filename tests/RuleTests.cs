/*
 * The rules and branches the jobs rest on, past the paths the job tests take: stage failure against a clear
 * and the stage rate, rank-up by kills, box odds and the jackpot counter, an item's base item, the refill
 * arithmetic, CSVReader's typing, pool reuse, pause and the time scale, a hit's wait, a paid purchase (through a
 * paying store of the tests' own; the refused one is the Donations job test's).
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

    // lost: nothing saved, no bamboo back; then cleared with a heart lost (no miss): the no-damage star goes
    [Fact]
    public void StageFailureAgainstClearAndRate()
    {
        using Game g = Start(() => PlayerPrefs.SetInt("ClearStage", 1));
        GameManager gm = Play(g, 2);
        g.Idle(() => gm.GS != GameState.Play);          // no strikes: the hearts run out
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
        g.Idle(() => gm.PM.HP < 2);                     // half the hearts lost
        Assert.All(Engine.SceneObjects.Select(o => o.GetComponent<Monster>()).Where(m => m != null),
            m => Assert.InRange(Game.Running(m, "OnWait"), 0, 2));   // on the hit each monster waits once (twice: the striker)
        Fight(g, () => gm.GS != GameState.Play);
        Assert.Equal(GameState.Clear, gm.GS);
        Assert.Equal(2, gm.StageRate);
        g.Do("wait 6");
        Assert.Equal(new[] { true, true, false }, new[] { "Star0", "Star1", "Star2" }.Select(Shown));
        Assert.False(Shown("NoDamage"));
        Assert.True(Shown("FullCombo"));
        Assert.Equal(2, P("Stage2Rate"));
        Assert.Equal(2, P("ClearStage"));
    }

    // the first rank at exactly 50 kills, and one rank for it (the next is at 100)
    [Fact]
    public void RankUpByKillsInEndless()
    {
        using Game g = new Game();
        g.ToMenu().Do("click Open_Endless", "click EndlessStart", "wait 4");
        GameManager gm = Game.Find<GameManager>();
        Assert.Equal(new[] { 50, 100 }, gm.RankKills.Take(2));
        Fight(g, () => gm.KillCount >= 49);
        Assert.Equal(0, P("Rank"));
        Fight(g, () => gm.KillCount >= 50);
        Assert.Equal(50, gm.KillCount);
        Assert.Equal(1, P("Rank"));
        Assert.Equal("Rank_1", Game.Get<Image>("RankIcon_Play").sprite.name);
        Fight(g, () => gm.KillCount >= 53);
        Assert.Equal(1, gm.Rank);
        Assert.Equal(1, P("Rank"));
    }

    // Box0 (Box2's jackpot is the Boxes job test's): RP, gold or bamboo alike, each amount from its band by
    // RewardChance (80 / 850 / 70 in 1000); a big prize resets the jackpot counter, any other adds one; a full
    // counter (10) forces the big band.
    [Fact]
    public void BoxOddsAndJackpot()
    {
        using Game g = Start(() =>
        {
            PlayerPrefs.SetInt("Box0", 15);
            PlayerPrefs.SetInt("JackPotCount", 6);
        });
        g.Do("click Open_Box", "click Set0");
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

    // an item whose base item is not the first one (the refusal without it is the Items shop job test's)
    [Fact]
    public void ItemNeedsItsBaseItem()
    {
        using Game g = Start(() =>
        {
            PlayerPrefs.SetInt("Have_Item1", 1);
            PlayerPrefs.SetInt("Gold", 2500);
        });
        g.Do("click Open_Item", "click ShopItem2");     // Rice Cake, on the Corn
        Assert.False(Shown("ItemShop_Locker"));
        Assert.Equal("2,000", Game.Get<Text>("ItemShop_Cost").text);
        g.Do("click ConfirmItem");
        Assert.Equal(1, P("Have_Item2"));
        Assert.Equal(500, P("Gold"));
        Assert.Equal(0, P("CurrentItem"));
        g.Do("click ShopItem3", "click ConfirmItem");   // Golden Peach, on the Corn too, but 3,000
        Assert.Equal(0, P("Have_Item3"));
        Assert.Equal(500, P("Gold"));
    }

    // 25 minutes past due with a 10-minute cool time: 25 / 10 + 1 = 3 keys (the job test's keys hit the cap);
    // bamboo already full stays; the next refill is due a cool time later, not before
    [Fact]
    public void RefillArithmetic()
    {
        using Game g = Start(() =>
        {
            PlayerPrefs.SetInt("Key", 2);
            PlayerPrefs.SetString("ReFillTime", DateTime.Now.AddMinutes(-25).ToBinary().ToString());
        });
        g.Do("wait 1");
        Assert.Equal(5, P("Key"));
        Assert.Equal(10, P("Bamboo"));
        Assert.Equal("5/7", Game.Get<Text>("Txt_Key").text);
        double next = (DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("ReFillTime"))) - DateTime.Now).TotalMinutes;
        Assert.InRange(next, 9.5, 10);
        g.Do("wait 3");
        Assert.Equal(5, P("Key"));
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

    // suspending on the menu pauses nothing; in play a hit holds the spawning for a second, and the pause stops the
    // clock and the spawning, which goes on after
    [Fact]
    public void PauseOnlyInPlayAndSpawningWaits()
    {
        using Game g = Start(() => PlayerPrefs.SetInt("ClearStage", 1));
        g.Do("suspend", "resume");
        Assert.Equal(GameState.Start, Game.Find<GameManager>().GS);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("Menu_Pause"));
        GameManager gm = Play(g, 2);
        int left = gm.RM.MinionCount;
        Assert.InRange(left, 1, 4);                     // the first wave is still coming
        gm.RM.SpawnPause = true;                        // two hits within a second, as PlayerManager sets it
        g.Do("wait 0.5");
        gm.RM.SpawnPause = true;
        g.Do("wait 0.9");
        Assert.Equal(left, gm.RM.MinionCount);          // no spawn until a second after the last hit
        g.Idle(() => gm.RM.MinionCount < left);        // then it goes on, one spawn at a time
        left--;
        Assert.Equal(left, gm.RM.MinionCount);
        g.Do("suspend");
        float time = Time.time;
        g.Do("wait 3");
        Assert.Equal(time, Time.time);
        Assert.Equal(left, gm.RM.MinionCount);
        g.Do("click Button_UnPause", "wait 2");
        Assert.True(gm.RM.MinionCount < left || gm.RM.WaveCount < 2);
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
    public void PaidDonation()
    {
        using Game g = new Game();
        g.ToMenu().Do("click Open_Donation");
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
}
