/*
 * Jobs 25-35: play. Each test starts from the title, enters a stage or mode from the menu and plays it as a player
 * watching the field would: strike the nearest enemy once it is in range (arrow keys), step toward a place by
 * striking at nothing (a miss moves the player), tap the buttons on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Play tests that go from the menu into a stage or mode and act through key presses, taps and
/// clicks. Enter and Mode go from the menu into Play after the countdown. Strike is one step of a
/// simple player: it finds the nearest active Enemy or EnemyBullet by x distance, presses the arrow
/// toward it when it is close enough, and otherwise presses toward an optional walk target. Fight
/// repeats Strike until a condition holds, the state leaves Play, or 3000 steps pass. Results are
/// read from GameManager, PlayerPrefs and scene objects by name. FallAndGoHome waits for the loss
/// and returns to the menu.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// The GameManager is looked up on every access. After a scene load, the tests read GM again
    /// rather than keep the old reference.
    /// </summary>
    static GameManager GM => Game.Find<GameManager>();

    /// <summary>
    /// Only x is used, so the field is treated as a line.
    /// </summary>
    static float X(GameObject o) => o.transform.position.x;

    static bool Shown(string name) => Game.Obj(name).activeInHierarchy;

    /// <summary>
    /// Matches by exact name among all scene objects, whether active or not.
    /// </summary>
    static bool Exists(string name) => Engine.SceneObjects.Any(o => o.name == name);

    /// <summary>
    /// Only active objects tagged Enemy, so fireballs are not counted.
    /// </summary>
    static GameObject[] Enemies() => Engine.SceneObjects.Where(o => o.activeInHierarchy && o.tag == "Enemy").ToArray();

    // the map, a stage of the shown world, its start; the countdown ends in Play
    static GameManager Enter(Game g, int stage)
    {
        // Stages after the first world need UnlockWorld and CurrentWorld saved first, as in
        // MonsterKinds, so that the button for that stage is on the shown map.
        g.ToMenu().Do("click Open_Map", "click Stage" + stage, "click StageStart", "wait 3.5");
        return GM;
    }

    // the endless window's EndlessStart, JungleStart or RunModeStart
    static GameManager Mode(Game g, string start)
    {
        g.ToMenu().Do("click Open_Endless", "click " + start, "wait 3.5");
        return GM;
    }

    // one look at the field: strike the nearest enemy or fireball in range, else step toward walk (if any)
    static GameObject Strike(Game g, float? walk = null)
    {
        PlayerManager pm = GM.PM;
        float px = X(pm.gameObject);
        // Picks the target by absolute x distance, on either side of the player.
        GameObject e = Engine.SceneObjects.Where(o => o.activeInHierarchy && (o.tag == "Enemy" || o.tag == "EnemyBullet"))
            .OrderBy(o => Mathf.Abs(X(o) - px)).FirstOrDefault();
        // A target counts as in reach only when closer than AttackRange - 0.3. For example, with a
        // range of 3.9, an enemy 3.5 away is struck but one 3.7 away is not.
        bool hit = e != null && Mathf.Abs(X(e) - px) < pm.AttackRange - 0.3f;
        float? x = hit ? X(e) : walk;
        // With no target in reach and no walk target, no key is pressed and the step only waits.
        if (x != null)
        {
            // If the x values are equal, the left arrow is pressed.
            g.Do(x > px ? "key RightArrow" : "key LeftArrow");
        }
        g.Do("wait 0.05");
        // Returns the struck object so callers can compare its state from before the strike.
        return hit ? e : null;
    }

    // no more strikes: the hearts run out, the failed panel's Home leads back to the menu
    static void FallAndGoHome(Game g)
    {
        GameManager gm = GM;
        // With no input, the game has to leave Play by losing. Three seconds later the failed
        // panel must be up.
        g.Idle(() => gm.GS != GameState.Play);
        Assert.Equal(GameState.Over, gm.GS);
        g.Do("wait 3");
        Assert.True(Shown("FailedUI"));
        g.Do("click Button_Home_Failed", "wait 1");
        Assert.Equal(GameState.Start, GM.GS);
    }

    static void Fight(Game g, Func<bool> until, float? walk = null)
    {
        // The 3000-step cap keeps a test from running forever if the condition never holds. Each
        // step waits at least 0.05 s.
        for (int i = 0; i < 3000 && GM.GS == GameState.Play && !until(); i++)
        {
            Strike(g, walk);
        }
    }

    [Fact]
    public void NormalStage()
    {
        using Game g = new Game();
        GameManager gm = Enter(g, 1);
        // Stage 1 opens on the tutorial. Tapping right with nothing in reach is a miss that moves
        // the player to x 2.5. Entering the stage took one bamboo, leaving 9.
        g.Do("click CloseTutorial", "tap AttackButton_Right");   // nothing in range yet: a miss
        Assert.Equal(PlayerState.Miss, gm.PM.PS);
        Assert.Equal(2.5f, X(gm.Player), 3);
        Assert.Equal(9, PlayerPrefs.GetInt("Bamboo"));
        Assert.True(Shown("HP1") && !Shown("HP2"));           // two hearts
        // With a condition that never holds, Fight runs until the stage leaves Play.
        Fight(g, () => false);
        g.Do("wait 6");
        Assert.Equal(GameState.Clear, gm.GS);
        Assert.Equal(10, gm.KillCount);
        Assert.Equal("Score 100", gm.ScoreTxt.text);
        Assert.Equal(1000, PlayerPrefs.GetInt("Exp"));
        Assert.Equal(1, PlayerPrefs.GetInt("ClearStage"));
        Assert.Equal(10, PlayerPrefs.GetInt("Bamboo"));          // a first clear gives the bamboo back
        Assert.Equal(2, PlayerPrefs.GetInt("Stage1Rate"));       // the miss cost the full-combo star
        Assert.True(Shown("Txt_Clear") && Shown("Star1") && !Shown("Star2"));
        Assert.True(Shown("NoDamage") && !Shown("FullCombo"));
    }

    [Fact]
    public void MonsterKinds()
    {
        using Game g = new Game();
        // A high HpLevel gives more hearts for the long fight. Stage 149 needs ClearStage 148, and
        // world 4 both unlocked and shown on the map.
        PlayerPrefs.SetInt("HpLevel", 10);
        PlayerPrefs.SetInt("ClearStage", 148);
        PlayerPrefs.SetInt("UnlockWorld", 4);
        PlayerPrefs.SetInt("CurrentWorld", 4);
        GameManager gm = Enter(g, 149);
        // Each attack button's BoxMove reports what is in reach on its side: ClosestEnemy_L or
        // ClosestEnemy_R, and Bullet_L or Bullet_R.
        BoxMove r = Game.Get<BoxMove>("AttackButton_Right"), l = Game.Get<BoxMove>("AttackButton_Left");
        HashSet<string> seen = new HashSet<string>();
        // The loop ends when all seven behaviours have been seen, the stage ends, or 2000 steps
        // pass.
        for (int i = 0; i < 2000 && seen.Count < 7 && gm.GS == GameState.Play; i++)
        {
            // a fireball in reach on one side, nothing on the other: a miss there, then a tap toward the fireball
            string toward = r.Bullet_R != null && l.ClosestEnemy_L == null && l.Bullet_L == null ? "Right"
                : l.Bullet_L != null && r.ClosestEnemy_R == null && r.Bullet_R == null ? "Left" : null;
            // This check runs once. After it is recorded, fireballs are struck in the normal way.
            // It needs the player standing, so the tap on the empty side gives a fresh Miss.
            if (toward != null && gm.PM.PS == PlayerState.Stand && !seen.Contains("no strike while missing"))
            {
                g.Do("tap AttackButton_" + (toward == "Right" ? "Left" : "Right"));
                if (gm.PM.PS == PlayerState.Miss && (toward == "Right" ? r.Bullet_R : l.Bullet_L) != null)
                {
                    g.Do("tap AttackButton_" + toward);
                    // While the Miss lasts, a tap toward the fireball must not turn into a strike.
                    Assert.Equal(PlayerState.Miss, gm.PM.PS);
                    seen.Add("no strike while missing");
                }
                continue;
            }
            float px = X(gm.Player);
            // Before each strike, records every Monster's HP and which side of the player it is on
            // (Math.Sign: -1 left, 1 right). The effect of the strike is read by comparing against
            // this.
            var before = Enemies().Select(o => o.GetComponent<Monster>()).Where(m => m != null)
                .ToDictionary(m => m.gameObject, m => (hp: m.HP, side: Math.Sign(X(m.gameObject) - px)));
            GameObject e = Strike(g);
            if (e == null)
            {
                continue;
            }
            Monster m = e.GetComponent<Monster>();
            // flipped means the monster is on the other side of the player after the strike.
            bool alive = e.activeInHierarchy, flipped = m != null && Math.Sign(X(e) - X(gm.Player)) != before[e].side;
            // A struck object with no Monster is a fireball. If it is Friendly after the strike,
            // it has been turned back.
            if (m == null && e.GetComponent<Bullet>().Friendly)
            {
                seen.Add("wizard's fireball deflected");
            }
            else if (m != null && (before[e].hp, m.HP, alive) == (1, 0, false) && m.GetType() == typeof(Monster))
            {
                seen.Add("warrior dies at a strike");
            }
            else if (m is Minion_Shield && (before[e].hp, m.HP, alive) == (2, 1, true))
            {
                seen.Add("shielder blocks the first strike");
            }
            else if (m is Minion_Rogue && (before[e].hp, m.HP, alive, flipped) == (2, 1, true, true))
            {
                seen.Add("thief dodges to the other side");
            }
            else if (m is Minion_Tanker && (before[e].hp, m.HP, alive) == (3, 2, true))
            {
                seen.Add("tanker takes three strikes");
            }
            else if ((m is Minion_Assassin || m is Minion_Named) && (before[e].hp, m.HP) == (3, 2)
                && ((m as Minion_Assassin)?.PatternCounter ?? ((Minion_Named)m).PatternCounter) == 1)
            {
                seen.Add("assassin or named: one mark and one HP a strike");
            }
        }
        // The message lists what was seen, for when the count falls short.
        Assert.True(seen.Count == 7, "seen: " + string.Join(", ", seen));
        Assert.DoesNotContain("Exception:", g.Log);
    }

    [Fact]
    public void BossStage()
    {
        using Game g = new Game();
        PlayerPrefs.SetInt("HpLevel", 10);
        PlayerPrefs.SetInt("ClearStage", 29);
        // Stage 30 is a boss stage. It is entered with ClearStage 29 and opens with the boss HP
        // bar.
        GameManager gm = Enter(g, 30);
        Assert.True(gm.Boss && Shown("BossHPBar"));
        // One flag per boss phase seen. All six must be true by the end.
        bool battle = false, wrong = false, stun = false, heal = false, broke = false, ult = false;
        Boss boss = null;
        for (int i = 0; i < 3000 && gm.GS == GameState.Play; i++)
        {
            // The boss is found once and kept, since it may appear after the stage starts.
            boss = boss ?? Engine.SceneObjects.Select(o => o.GetComponent<Boss>()).FirstOrDefault(b => b != null);
            if (boss != null && boss.Battle)
            {
                // the five marks: right for mark 1, left for mark 0; the first time once the wrong way
                battle = Shown("BossAttackButton");
                // The pattern entry under the right button's counter is 1 for a right mark. While
                // wrong is still false, right == wrong picks the other button: a right mark gives
                // "Left" and a left mark gives "Right".
                bool right = boss.Pattern[Game.Get<BossAttackButton>("BossAttackButton_Right").PatternCounter] == 1;
                int hearts = gm.PM.HP;
                g.Do("tap BossAttackButton_" + (right == wrong ? "Right" : "Left"));
                // wrong becomes true once a tap costs exactly one heart. After that, right ==
                // wrong picks the correct side.
                wrong |= gm.PM.HP == hearts - 1;
                continue;
            }
            if (boss != null && boss.Stun)
            {
                stun |= Shown("FeverAttack");
                // While the boss is stunned, the test strikes it only after the shield has been
                // broken, and otherwise waits.
                g.Do(broke ? "click FeverAttack" : "wait 0.05");   // strikes it once its shield has been broken
                continue;
            }
            ult |= boss != null && boss.Ult && boss.MoveSpeed == 14f;   // the ultimate mode's speed
            if (boss != null && boss.Dodge)
            {
                g.Do("wait 0.05");   // it leaps away: wait for it to land
                continue;
            }
            // A heal phase is counted only while the shield object is active. broke is set when
            // the strikes of that phase leave the boss stunned.
            bool healing = boss != null && boss.HealMode && boss.Shield.activeSelf;
            heal |= healing;
            // Walks toward the boss when nothing is in reach.
            Strike(g, boss != null ? X(boss.gameObject) : null);
            broke |= healing && boss.Stun;   // the shield broke under the strikes
        }
        Assert.True(battle && wrong && stun && heal && broke && ult);
        Assert.Equal(GameState.Clear, gm.GS);
        Assert.Equal(30, PlayerPrefs.GetInt("ClearStage"));
        Assert.DoesNotContain("Exception:", g.Log);

        // lost to the boss with no battle on: the battle's end is not played over and over
        using Game h = new Game();
        PlayerPrefs.SetInt("ClearStage", 29);
        gm = Enter(h, 30);
        h.Idle(() => gm.GS != GameState.Play);
        h.Do("wait 1");
        Assert.Equal(GameState.Over, gm.GS);
        Assert.DoesNotContain("BattleOff", h.Log);
    }

    [Fact]
    public void ActiveSkills()
    {
        // Each of the five skills is tried in a fresh Endless game with CurrentSkill saved. The
        // test fights until the skill is ready or already on.
        for (int s = 0; s < 5; s++)
        {
            using Game g = new Game();
            PlayerPrefs.SetInt("HpLevel", 10);
            PlayerPrefs.SetInt("CurrentSkill", s);
            GameManager gm = Mode(g, "EndlessStart");
            ActiveSkill a = gm.Skill;
            float range = gm.PM.AttackRange;
            Fight(g, () => a.SkillReady || a.SkillOn);
            if (s == 0)
            {
                Assert.True(a.SkillOn && a.Skill0_Wind.activeSelf);
                // Skill 0 turns on by itself and widens the range by 1.5. The range goes back once
                // both the skill and God are off.
                Assert.Equal(range + 1.5f, gm.PM.AttackRange, 3);
                Fight(g, () => !a.SkillOn && !gm.PM.God);
                Assert.Equal(range, gm.PM.AttackRange, 3);
                continue;
            }
            if (s == 2)
            {
                Assert.True(a.SkillOn && gm.PM.Shield && a.Skill2_Shield.activeSelf);
                int hearts = gm.PM.HP;
                // Skill 2 waits without striking, in steps of 0.01 s up to 300, for a hit. The
                // shield takes the hit, so no heart is lost, and God follows.
                for (int i = 0; i < 300 && gm.PM.Shield; i++)
                {
                    g.Do("wait 0.01");                    // no strikes: the next hit breaks the shield
                }
                Assert.True(gm.PM.God && !a.SkillOn && !a.Skill2_Shield.activeSelf);
                Assert.Equal(hearts, gm.PM.HP);
                continue;
            }
            Assert.True(a.SkillReady && Shown("Skill_Right"));
            float px = X(gm.Player);
            // near counts the enemies within 9 of the player before skill 1's strike.
            int kills = gm.KillCount, near = Enemies().Count(e => Mathf.Abs(X(e) - px) < 9);
            g.Do("click Skill_Right");
            Assert.True(a.SkillOn);
            // Of skills 1, 3 and 4, only skill 3 shows the storm object.
            Assert.Equal(s == 3, a.Skill3_Storm.gameObject.activeSelf);
            if (s == 4)
            {
                // A second click during the dash must not start a second DashRight coroutine.
                g.Do("wait 0.05", "click Skill_Right");             // a second dash while the first still moves
                Assert.Equal(1, Game.Running(a, "DashRight"));
            }
            g.Do("wait 1");
            // Skill 1 must kill at least every enemy counted as near. Skills 3 and 4 must kill at
            // least one.
            int struck = s == 1 ? near : 1;                      // the area strike: all within reach
            Assert.True(struck > 0 && gm.KillCount >= kills + struck);
            if (s == 4)
            {
                Assert.True(X(gm.Player) > px + 5);   // the dash
                Assert.Equal(0, Game.Running(a, "DashRight"));   // it ends at its end point
            }
            Assert.DoesNotContain("Exception:", g.Log);
        }
    }

    [Fact]
    public void Endless()
    {
        using Game g = new Game();
        // Next, Next, Prev lands on endless type 1, shown by the Swift icon.
        g.ToMenu().Do("click Open_Endless", "click NextEndless", "click NextEndless", "click PrevEndless");
        Assert.Equal(1, PlayerPrefs.GetInt("EndlessType"));
        Assert.True(Shown("Icon_Swift") && !Shown("Icon_Immortal"));
        g.Do("click EndlessStart", "wait 3.5");
        GameManager gm = GM;
        Assert.Equal(WaveState.Endless, gm.WS);
        // This type starts at spawn level 302 with monsters of speed 9 or more. After 50 kills,
        // Rank 1 is saved and the spawn level has risen.
        Assert.Equal(302, gm.RM.SpawnLevel);
        Assert.True(gm.MonsterSpeed >= 9);
        Fight(g, () => gm.KillCount >= 50);
        Assert.Equal(1, PlayerPrefs.GetInt("Rank"));
        Assert.True(gm.RM.SpawnLevel > 302);
        g.Do("wait 15");                                 // no more strikes: the hearts run out
        Assert.Equal(GameState.Over, gm.GS);
        // Skipping the result shows the over panel. Its texts match KillCount and InstanteGold,
        // and its icon is RankImgs[1], matching Rank 1.
        g.Do("click Button_ResultSkip");
        Assert.True(Shown("OverUI") && Shown("RankImg"));
        Assert.Equal(gm.KillCount.ToString(), Game.Get<Text>("KillTxt").text);
        Assert.Equal(gm.InstanteGold.ToString(), Game.Get<Text>("GoldTxt").text);
        Assert.Equal(gm.RankImgs[1], Game.Get<Image>("RankImg").sprite);
    }

    [Fact]
    public void Jungle()
    {
        using Game g = new Game();
        PlayerPrefs.SetInt("HpLevel", 10);
        GameManager gm = Mode(g, "JungleStart");
        Assert.Equal(WaveState.Jungle, gm.WS);
        // Setting SpawnPause twice, half a second apart, stands in for two hits. Once every
        // UnPauseSpawn coroutine has ended, exactly one Spawn coroutine must be running.
        gm.JM.SpawnPause = true;                      // two hits within a second, as PlayerManager sets it
        g.Do("wait 0.5");
        gm.JM.SpawnPause = true;
        g.Idle(() => Game.Running(gm.JM, "UnPauseSpawn") == 0);
        Assert.Equal(1, Game.Running(gm.JM, "Spawn"));   // one spawn chain goes on
        bool left = false, right = false;
        // Fights until the MasterYi boss clone exists, noting whether enemies came from each side.
        Fight(g, () =>
        {
            left |= Enemies().Any(e => X(e) < X(gm.Player));
            right |= Enemies().Any(e => X(e) > X(gm.Player));
            return Exists("Boss_MasterYi(Clone)");
        });
        Assert.True(left && right);
        // Kills plus the enemies still alive, leaving out the boss, come to at least 50 by the
        // time the boss appears.
        Assert.True(gm.KillCount + Enemies().Count(e => e.GetComponent<Boss>() == null) >= 50);
        Assert.Equal(gm.KillCount.ToString(), gm.Txt_NumberOfMonster.text);
        FallAndGoHome(g);
        Assert.DoesNotContain("Exception:", g.Log);
    }

    [Fact]
    public void RunMode()
    {
        using Game g = new Game();
        PlayerPrefs.SetInt("HpLevel", 10);
        GameManager gm = Mode(g, "RunModeStart");
        Assert.Equal(WaveState.RunMode, gm.WS);
        Assert.NotEmpty(Enemies());
        // At the start of run mode, every enemy is ahead of the player.
        Assert.All(Enemies(), e => Assert.True(X(e) > X(gm.Player)));   // ahead of the player
        float dead = X(Game.Obj("DeadZone"));
        Fight(g, () => gm.KillCount >= 10);
        Assert.True(X(gm.Player) > 10);
        // The dead zone moves forward by at least 1, but stays behind the player.
        Assert.InRange(X(Game.Obj("DeadZone")), dead + 1, X(gm.Player));
        FallAndGoHome(g);
        Assert.DoesNotContain("Exception:", g.Log);
    }

    [Fact]
    public void Pause()
    {
        using Game g = new Game();
        PlayerPrefs.SetInt("ClearStage", 1);
        GameManager gm = Enter(g, 2);
        g.Do("wait 0.5", "tap Button_Pause");
        Assert.Equal(GameState.Pause, gm.GS);
        // While paused, the time scale is 0, so enemy positions stay the same over the wait.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("Menu_Pause"));
        float[] xs = Enemies().Select(X).ToArray();
        Assert.NotEmpty(xs);
        g.Do("wait 1");
        Assert.Equal(xs, Enemies().Select(X).ToArray());
        g.Do("click Button_UnPause");
        Assert.Equal(GameState.Play, gm.GS);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("Menu_Pause"));
        // Button_Pause toggles: it pauses after Button_UnPause, and a second tap resumes play with
        // the time scale back at 1.
        g.Do("tap Button_Pause");                        // pauses again after Button_UnPause
        Assert.Equal(GameState.Pause, gm.GS);
        g.Do("tap Button_Pause");
        Assert.Equal(GameState.Play, gm.GS);
        Assert.Equal(1, Time.timeScale);
        // A suspend followed by a resume leaves the game paused with the time scale at 0.
        g.Do("suspend", "resume");
        Assert.Equal(GameState.Pause, gm.GS);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TutorialStage()
    {
        using Game g = new Game();
        GameManager gm = Enter(g, 1);
        // Stage 1 opens on the tutorial, in Pause with the time scale at 0, not on the pause menu.
        Assert.Equal(GameState.Pause, gm.GS);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("Menu_Tutorial") && !Shown("Menu_Pause"));
        g.Do("click CloseTutorial");
        Assert.Equal(GameState.Play, gm.GS);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("Menu_Tutorial"));
        // after a rebirth the tutorial stage plays at once
        PlayerPrefs.SetInt("RebirthCount", 1);
        g.Do("tap Button_Pause", "click Button_GoHome", "wait 1", "click Open_Map", "click Stage1", "click StageStart", "wait 3.5");
        Assert.Equal(GameState.Play, GM.GS);
        Assert.False(Shown("Menu_Tutorial"));
    }

    [Fact]
    public void Results()
    {
        using Game g = new Game();
        PlayerPrefs.SetInt("ClearStage", 1);
        GameManager gm = Enter(g, 2);
        Fight(g, () => false);
        // The 10 kills of stage 2 are added to TotalKill, and clearing it gives item 1.
        g.Do("wait 4", "click Button_NextStage", "wait 4");    // the next stage starts by itself
        Assert.Equal(10, PlayerPrefs.GetInt("TotalKill"));
        Assert.Equal(1, PlayerPrefs.GetInt("Have_Item1"));      // stage 2's new item
        gm = GM;
        Assert.Equal(3, gm.Stage);
        Assert.Equal(GameState.Play, gm.GS);
        Fight(g, () => gm.KillCount >= 2);
        g.Do("wait 15");                                        // no more strikes: the hearts run out
        Assert.Equal(GameState.Over, gm.GS);
        Assert.True(Shown("FailedUI"));
        g.Do("click Button_ReStart_Failed", "wait 4");          // the same stage again
        // The 2 kills of the lost stage 3 also count: 10 + 2 = 12.
        Assert.Equal(12, PlayerPrefs.GetInt("TotalKill"));
        gm = GM;
        Assert.Equal(3, gm.Stage);
        Assert.Equal(GameState.Play, gm.GS);
        Fight(g, () => gm.KillCount >= 1);
        g.Do("tap Button_Pause", "click Button_GoHome", "wait 1");
        // The one kill before leaving through the pause menu counts too: 12 + 1 = 13.
        Assert.Equal(13, PlayerPrefs.GetInt("TotalKill"));
        Assert.Equal(GameState.Start, GM.GS);
        Assert.True(Shown("MainUI"));
    }

    [Fact]
    public void ItemSlotsAndProps()
    {
        using Game g = new Game(3);
        PlayerPrefs.SetInt("ClearStage", 1);
        GameManager gm = Enter(g, 2);
        Item slot = Game.Get<Item>("Item0");
        int n = Game.Get<Item_Dropped>("Item_Dropped").ItemNumber;
        float range = gm.PM.AttackRange;
        // Walks toward the dropped item until it is in the slot and gone from the scene. While
        // held, it adds 1 to the range.
        Fight(g, () => slot.Num != 0, X(Game.Obj("Item_Dropped")));   // walk to the dropped item
        Assert.Equal(n, slot.Num);
        Assert.False(Exists("Item_Dropped"));
        Assert.Equal(1, n);                                   // seed 3: the range item
        Assert.Equal(range + 1, gm.PM.AttackRange, 3);
        // Tapping the slot empties it, and the range goes back to what it was.
        g.Do("tap Item0");
        Assert.Equal(0, slot.Num);
        Assert.Equal(range, gm.PM.AttackRange, 3);
        // walk over the crate (pushed away) and the barrel (broken)
        GameObject crate = Game.Obj("Crate");
        float cx = X(crate);
        // Aims 2 past the barrel, so the player passes it. The barrel must be gone, and the crate
        // must end up at a smaller x.
        Fight(g, () => !Exists("Barrel"), X(Game.Obj("Barrel")) + 2);
        Assert.False(Exists("Barrel"));
        Assert.True(X(crate) < cx);

        // item 3 (seed 1): seven combos in a row give 1000 points
        using Game h = new Game(1);
        PlayerPrefs.SetInt("ClearStage", 1);
        gm = Enter(h, 2);
        slot = Game.Get<Item>("Item0");
        Fight(h, () => slot.Num != 0, X(Game.Obj("Item_Dropped")));
        Assert.Equal((3, 0), (slot.Num, gm.KillCount));
        Fight(h, () => gm.KillCount >= 7);
        // Seven kills at 10 each, plus 1000 for the seven-combo run: 70 + 1000 = 1070.
        Assert.Equal(7 * 10 + 1000, gm.Score);
    }
}
