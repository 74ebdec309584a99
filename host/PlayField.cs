/*
 * The play side of Scene_Play, as the editor's scene holds it: the field (ground collider, walls, floor),
 * the player with its attack buttons, skills and effects, the managers of a stage (GameManager,
 * RespawnManager, pools, background, jungle and run modes), the monster, boss, fireball and effect
 * prefabs, the play UI, the pause menu and the results. Menu-side objects are referred to by name.
 * Geometry: the player stands at y 0 and strikes along y -1; monsters (y -0.39, 2 high) rest on the
 * ground collider, whose top is at y -1.2, so the ray meets monsters and never the ground.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class PlayField
{
    /// <summary>
    /// Ten pooled kinds, in the order of the pools array and the ObjectPoolManager fields below;
    /// RespawnManager gets this list, and Mon adds a Pool_Monster only to prefabs named in it, so
    /// the boss and the run-mode monsters have none.
    /// </summary>
    static readonly string[] MonsterNames =
        { "Warrior", "Shielder", "Thief", "Wizard", "Charger", "Assassin", "Named", "Tanker", "Stalker", "Ghost" };

    static T[] Assets<T>(string name, int count) where T : Object, new()
    {
        // Makes count fresh objects named by index: Assets<Sprite>("SkillOn", 5) gives SkillOn0 to
        // SkillOn4. Each call makes new ones, so two calls with one name give separate sets.
        return Enumerable.Range(0, count).Select(i => new T { name = name + i }).ToArray();
    }

    static GameObject At(string name, string parent, float x, float y, float z = 0, bool? active = null, string tag = null)
    {
        GameObject go = Kit.Obj(name, parent, active, tag);
        // The position is local, so x and y are relative to the parent; a repeat call with the
        // same name moves the existing object.
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Sprite(string name, string parent = null, bool? active = null)
    {
        // A named object with a SpriteRenderer and no sprite set.
        GameObject go = Kit.Obj(name, parent, active);
        Kit.C<SpriteRenderer>(name);
        return go;
    }

    static Animator Anim(string name, string parent = null, bool? active = null)
    {
        // A sprite object that also has an Animator; callers keep the Animator.
        Sprite(name, parent, active);
        return Kit.C<Animator>(name);
    }

    static ParticleSystem Ps(string name, string parent = null)
    {
        Kit.Obj(name, parent);
        return Kit.C<ParticleSystem>(name);
    }

    static BoxCollider Box(string name, float x, float y, bool trigger = false)
    {
        // Added to or reused on the named object, x by y with a depth of 1.
        BoxCollider box = Kit.C<BoxCollider>(name);
        box.size = new Vector3(x, y, 1);
        box.isTrigger = trigger;
        return box;
    }

    static Rigidbody Body(string name, bool gravity)
    {
        Rigidbody rb = Kit.C<Rigidbody>(name);
        rb.useGravity = gravity;
        return rb;
    }

    public static void Build()
    {
        // Every Kit call in Build finds or makes an object by name, so line order decides where an
        // object is first made, not which object a name means. Obj sets the tag here, and its name
        // is passed on so C adds the manager to that same object.
        GameManager gm = Kit.C<GameManager>(Kit.Obj("GameManager", tag: "GameManager").name);
        GameObject player = At("Player", null, 0, 0, 0, null, "Player");
        PlayerManager pm = Kit.C<PlayerManager>("Player");
        Box("Player", 1, 1.6f);
        // Kinematic and without gravity, so physics does not move the player.
        Body("Player", false).isKinematic = true;
        Kit.C<Player_ObjectBreak>("Player").PM = pm;
        RandomNumber rn = Kit.C<RandomNumber>("Player");
        GameObject playerImg = Sprite("PlayerImg", "Player");
        Kit.C<Animator>("PlayerImg");
        Kit.C<SpriteOutline>("PlayerImg").enabled = false;

        // A child of the player, so the camera moves with it, one unit above and ten back along z.
        At("MainCamera", "Player", 0, 1, -10);
        Camera camera = Kit.C<Camera>("MainCamera");
        camera.orthographicSize = 5;
        CameraWork cw = Kit.C<CameraWork>("MainCamera");

        // PlayUI starts inactive, so none of its children count as shown until the game turns it
        // on.
        Kit.Obj("PlayUI", null, false);
        Kit.Obj("Hit");
        ParticleSystem hitEff = Kit.C<ParticleSystem>("Hit");
        Image timerUI = Kit.Img("TimerUI", "PlayUI");
        timerUI.gameObject.SetActive(false);
        Restart restart = Kit.C<Restart>(Kit.Obj("Restart", null, false).name);
        restart.GM = gm;

        // Skill 3's storm and the active skill button
        Kit.Obj("Skill3_Storm", null, false);
        Bullet_Storm storm = Kit.C<Bullet_Storm>("Skill3_Storm");
        storm.GM = gm;
        // The storm starts inactive with a 1.5 by 1 trigger box.
        Box("Skill3_Storm", 1.5f, 1, true);
        foreach (string look in new[] { "Eff_Strom", "Eff_Shuriken", "Eff_Wave", "Eff_CannonBall" })
        {
            Sprite(look, "Skill3_Storm");
        }

        // An Image carrying ActiveSkill, not a Button, so click cannot press it; the pressable
        // pieces are Skill_Right and Skill_Left under SkillButton.
        Kit.Img("Button_Skill", "PlayUI");
        ActiveSkill skill = Kit.C<ActiveSkill>("Button_Skill");
        skill.PM = pm;
        skill.Eff = Ps("Eff_SkillReady", "Button_Skill");
        skill.OnButtonImg = Assets<Sprite>("SkillOn", 5);
        skill.OffButtonImg = Assets<Sprite>("SkillOff", 5);
        skill.Gauge_CoolDown = Kit.Img("Gauge_CoolDown", "Button_Skill");
        skill.Gauge_TimeLeft = Kit.Img("Gauge_TimeLeft", "Button_Skill");
        skill.Gauge_TimeLeft.gameObject.SetActive(false);
        // wind range, area strike, shield, storm, dash: SP to charge and seconds on
        skill.SpAmount = new[] { 600, 800, 600, 800, 1000 };
        skill.SkillTimes = new[] { 5f, 1f, 5f, 1f, 3f };
        skill.Skill0_Wind = Sprite("Skill0_Wind", "Player", false);
        // One unit to the player's right, inactive, with a 2 by 1 trigger box.
        At("Skill4_DashAttackZone", "Player", 1, 0, 0, false);
        Kit.C<Skill_DashAttack>("Skill4_DashAttackZone").GM = gm;
        Box("Skill4_DashAttackZone", 2, 1, true);
        // Obj returns the zone object built just above.
        skill.Skill4_DashAttackZone = Kit.Obj("Skill4_DashAttackZone");
        skill.Eff_Skill1 = Anim("Eff_Skill1", "Player");
        skill.Eff_Skill4_Dragon = Anim("Eff_Skill4_Dragon", "Player");
        skill.Eff_Skill4_Drill = Anim("Eff_Skill4_Drill", "Player");
        skill.Eff_Skill4_Line = Anim("Eff_Skill4_Line");
        skill.Eff_Skill4_Dust = Anim("Eff_Skill4_Dust");
        // Three wind animations, Eff_Skill4_Wind0 to Eff_Skill4_Wind2, at the root.
        skill.Eff_Skill4_Wind = Enumerable.Range(0, 3).Select(i => Anim("Eff_Skill4_Wind" + i)).ToArray();
        skill.Skill2_Shield = Sprite("Skill2_Shield", "Player", false);
        skill.Skill2_Break = Ps("Skill2_Break", "Player");
        skill.Skill3_Storm = storm;
        skill.Skill3_AC = Assets<AudioClip>("Skill3_AC", 7);
        skill.Skin3_Skill3_AC = Assets<AudioClip>("Skin3_Skill3_AC", 3);
        skill.Skin5_Skill3_AC = Assets<AudioClip>("Skin5_Skill3_AC", 3);
        skill.Skin6_Skill3_AC = Assets<AudioClip>("Skin6_Skill3_AC", 3);
        skill.Skin8_Skill3_AC = Assets<AudioClip>("Skin8_Skill3_AC", 3);
        skill.Skill4_AC = Assets<AudioClip>("Skill4_AC", 3);
        skill.SkillButton = Kit.Obj("SkillButton", "PlayUI", false);
        // Btn wires the handler and returns the Button; its image is the Image Btn added, and that
        // is what ActiveSkill holds.
        skill.Skill_R = Kit.Btn("Skill_Right", "SkillButton", skill.OnSkill_Right).image;
        skill.Skill_L = Kit.Btn("Skill_Left", "SkillButton", skill.OnSkill_Left).image;
        skill.SkillArrow = Assets<Sprite>("SkillArrow", 5);
        // Five gun-skill animations, inactive at the root.
        skill.GunSkill = Enumerable.Range(0, 5).Select(i => Anim("GunSkill" + i, null, false)).ToArray();
        skill.Eff_Skin8_Skill1 = Anim("Eff_Skin8_Skill1");
        skill.AC_Skin8_Skill1 = Assets<AudioClip>("AC_Skin8_Skill1", 3);

        // the two world buttons a tap (or an arrow key) strikes with
        Kit.Obj("AttackButton", null, false);
        // Indexed by the enum's value, and index 0 is later read as the right button (pm.BoxMoveR,
        // FeverAttack), so this relies on Direction.Right being 0 and Left 1.
        BoxMove[] arrows = new BoxMove[2];
        foreach (Direction d in new[] { Direction.Right, Direction.Left })
        {
            // Names come from the enum value, giving AttackButton_Right and AttackButton_Left for
            // tap to find.
            string name = "AttackButton_" + d;
            Kit.Obj(name, "AttackButton");
            BoxMove b = arrows[(int)d] = Kit.C<BoxMove>(name);
            b.Direction = d;
            b.Player = player;
            b.PlayerImg = playerImg;
            b.Storm = storm.gameObject;
            b.GM = gm;
            b.GameManager = gm.gameObject;
            b.PM = pm;
            b.MainCamera = cw.gameObject;
            b.RN = rn;
            b.HitEff = hitEff;
            b.Hit = hitEff.gameObject;
            // These four stay null after Kit.Finish instead of getting placeholders.
            Kit.LeaveEmpty(b, "ClosestEnemy_R", "ClosestEnemy_L", "Bullet_R", "Bullet_L");
        }
        // Made inactive first, as Btn leaves the active state alone; the fever button runs the
        // right arrow's FeverAttack.
        Kit.Obj("FeverAttack", "AttackButton", false);
        Kit.Btn("FeverAttack", "AttackButton", arrows[0].FeverAttack);

        // the boss battle's buttons, shown while the five marks are struck
        Kit.Obj("BossAttackButton", null, false);
        BossAttackButton[] bossArrows = new BossAttackButton[2];
        foreach (Direction d in new[] { Direction.Right, Direction.Left })
        {
            string name = "BossAttackButton_" + d;
            Kit.Obj(name, "BossAttackButton");
            BossAttackButton b = bossArrows[(int)d] = Kit.C<BossAttackButton>(name);
            b.Direction = d;
            b.GM = gm;
            b.CW = cw;
            b.Player = player;
            b.PM = pm;
            b.RN = rn;
            b.MainCamera = cw.gameObject;
            b.PlayerImg = playerImg;
            b.Hit = hitEff.gameObject;
            b.HitEff = hitEff;
            b.TimerUI = timerUI;
        }
        // Each boss button holds the other one.
        bossArrows[0].OtherButton = bossArrows[1];
        bossArrows[1].OtherButton = bossArrows[0];
        // the boss finds these by tag and name when it comes
        Kit.Obj("BattlePattern", "Player", null, "BattlePattern");
        for (int i = 0; i < 5; i++)
        {
            // Five marks one unit apart below the player, at y 0 to -4.
            At("Pattern" + i, "BattlePattern", 0, -i, 0);
            Kit.C<SpriteRenderer>("Pattern" + i);
        }
        At("BossHPBar", null, -275, 140, 0, null, "BossHPBar");
        Kit.C<Image>("BossHPBar");

        // player
        pm.GM = gm;
        pm.BoxMoveR = arrows[0];
        pm.BoxMoveL = arrows[1];
        pm.ActiveSkill = skill;
        // The level text starts at "1".
        pm.LvTxt = Kit.Txt("Txt_Lv", "PlayUI", "1");
        pm.ExpBar = Kit.Img("ExpBar", "PlayUI");
        pm.MainCamera = cw.gameObject;
        // The range bar starts inactive under the player; the five pieces below are made under it.
        Kit.Obj("AttackRangeBar", "Player", false);
        pm.AttackRangeBar_Base = Sprite("AttackRangeBar_Base", "AttackRangeBar");
        pm.AttackRangeBar_Right = Sprite("AttackRangeBar_Right", "AttackRangeBar");
        pm.AttackRangeBar_Left = Sprite("AttackRangeBar_Left", "AttackRangeBar");
        pm.Edge_Right = Sprite("Edge_Right", "AttackRangeBar");
        pm.Edge_Left = Sprite("Edge_Left", "AttackRangeBar");
        pm.PlayerImg = playerImg;
        pm.EffSlash = Anim("EffSlash");
        pm.EffGunfire = Anim("EffGunfire");
        pm.EffGunSmoke = Anim("EffGunSmoke");
        // Icon_HP sits under PlayUI at y 4.2; the twelve hearts HP0 to HP11 are its children one
        // unit apart along x, each inactive with an Image and a Shake.
        pm.Icon_HP = At("Icon_HP", "PlayUI", 0, 4.2f);
        pm.HPs = Enumerable.Range(0, 12).Select(i =>
        {
            At("HP" + i, "Icon_HP", i, 0, 0, false);
            Kit.C<Image>("HP" + i);
            Kit.C<Shake>("HP" + i);
            return Kit.Obj("HP" + i);
        }).ToArray();
        pm.Eff = Ps("Eff_Dash", "Player");
        pm.Eff_Explosion = Ps("Eff_Explosion", "Player");
        pm.Eff_Attacked = Ps("Eff_Attacked", "Player");
        pm.Eff_GunShell = Ps("Eff_GunShell");
        // Three audio sources, each on its own child of the player.
        pm.Audio = Kit.C<AudioSource>(Kit.Obj("Player_Audio", "Player").name);
        pm.Skill_AS = Kit.C<AudioSource>(Kit.Obj("Player_SkillAS", "Player").name);
        pm.Skill2_AS = Kit.C<AudioSource>(Kit.Obj("Player_Skill2AS", "Player").name);
        pm.AttackSounds = Assets<AudioClip>("AttackSound", 3);
        pm.GunShotSounds = Assets<AudioClip>("GunShotSound", 3);
        pm.DeadSound = Assets<AudioClip>("DeadSound", 9);
        pm.LostHeartSounds = Assets<AudioClip>("LostHeartSound", 3);
        pm.DeflectSound = Assets<AudioClip>("DeflectSound", 2);

        // the field: a ground collider that follows the player, walls, floor tiles and the far background
        BackGroundManager bm = Kit.C<BackGroundManager>("BackGroundManager");
        bm.GM = gm;
        bm.Player = player;
        bm.GroundCollider = At("GroundCollider", null, 0, -1.7f, 0, null, "Ground");
        // With its centre at y -1.7 and height 1 the collider spans -2.2 to -1.2; Box gives a
        // depth of 1, so the size is set again for 200 by 1 by 10.
        Box("GroundCollider", 200, 1).size = new Vector3(200, 1, 10);
        // No blocks: an empty array rather than null.
        bm.Blocks = new GameObject[0];
        // Fifteen walls six units apart, from x -42 (i 0) to x 42 (i 14), at z 2, behind the
        // floor.
        bm.Walls = Enumerable.Range(0, 15).Select(i =>
        {
            At("Wall" + i, null, -42 + 6 * i, 1.5f, 2);
            return Kit.C<SpriteRenderer>("Wall" + i);
        }).ToArray();
        // Eighteen floor tiles 4.5 apart, from x -38.25 to 38.25 (i 17), at the collider's centre
        // height y -1.7 and z 1.
        bm.Ground = Enumerable.Range(0, 18).Select(i =>
        {
            At("Floor" + i, null, -38.25f + 4.5f * i, -1.7f, 1);
            Kit.C<SpriteRenderer>("Floor" + i);
            return Kit.Obj("Floor" + i);
        }).ToArray();
        bm.FarBG = Sprite("FarBG");
        Sprite("TorchFire", "FarBG", false);
        bm.WallImgs = Assets<Sprite>("WallImg", 4);
        bm.World2WallImgList = Assets<Sprite>("World2WallImg", 4);
        bm.World3WallImgList = Assets<Sprite>("World3WallImg", 4);
        bm.World4WallImgList = Assets<Sprite>("World4WallImg", 4);
        bm.Endless_WallImgs = Assets<Sprite>("Endless_WallImg", 4);
        bm.GroundImg = Assets<Sprite>("GroundImg", 5);
        bm.Endless_GroundImgs = Assets<Sprite>("Endless_GroundImg", 3);
        bm.SunShine = new[] { Sprite("SunShine0"), Sprite("SunShine1") };
        bm.FarBGImgList = Assets<Sprite>("FarBGImg", 6);
        // Torch is held as a sprite reference and also made a prefab.
        bm.TorchFire = Sprite("Torch");
        Kit.Prefab("Torch");
        bm.BackGroundAC = Assets<AudioClip>("MenuBGM", 4);
        // Both edges start at the first tile and the first wall.
        bm.RightGround = bm.LeftGround = bm.Ground[0];
        bm.RightWall = bm.LeftWall = bm.Walls[0].gameObject;
        bm.img_world_5_wall = Assets<Sprite>("World5WallImg", 4);
        bm.img_world_5_floor = Assets<Sprite>("World5FloorImg", 3);
        Sprite("BonFire");

        // prefabs: pooled effects, the ten pooled monster kinds, the fireball, the boss, run-mode monsters
        ObjectPoolManager opm = Kit.C<ObjectPoolManager>("ObjectPoolManager");
        // Effect prefabs, each with a SpriteRenderer, a ParticleSystemRenderer and Eff_Dead.
        opm.DeadPrefab = Effect("Eff_Dead");
        opm.BreakPrefab = Effect("Eff_Break");
        opm.GoldPrefab = Effect("Eff_Gold");
        opm.JackPotGoldPrefab = Effect("Eff_JackPot");
        opm.GunSmokePrefab = Effect("Eff_GunSmoke");

        // A prefab tagged EnemyBullet with a 1 by 3 trigger box; its one mark is a child with a
        // MeshRenderer.
        Kit.Prefab("Fireball").tag = "EnemyBullet";
        Box("Fireball", 1, 3, true);
        Minion_Wizard_Bullet fireball = Kit.C<Minion_Wizard_Bullet>("Fireball");
        fireball.BulletImg = Sprite("Fireball_Img", "Fireball");
        Kit.Obj("Fireball_Mark", "Fireball");
        fireball.PatternObjs = new[] { Kit.C<MeshRenderer>("Fireball_Mark").gameObject };

        // The second argument is the number of marks below each monster: a Shielder gets two, at y
        // -0.9 and -1.8.
        Pool_Monster[] pools =
        {
            Mon<Monster>("Warrior", 1).Pool,
            Mon<Minion_Shield>("Shielder", 2).Pool,
            Mon<Minion_Rogue>("Thief", 2).Pool,
            Mon<Minion_Wizard>("Wizard", 1).Pool,
            Mon<Minion_Charger>("Charger", 1).Pool,
            Mon<Minion_Assassin>("Assassin", 3).Pool,
            Mon<Minion_Named>("Named", 3).Pool,
            Mon<Minion_Tanker>("Tanker", 3).Pool,
            Mon<Minion_Stalker>("Stalker", 2).Pool,
            Mon<Minion_Ghost>("Ghost", 1).Pool,
        };
        // C returns the component Mon already added to the prefab, so these set fields on it.
        Kit.C<Minion_Shield>("Shielder").BlockSound = Assets<AudioClip>("BlockSound", 3);
        Kit.C<Minion_Wizard>("Wizard").Bullet = fireball.gameObject;
        opm.Obj_Warrior = pools[0];
        opm.Obj_Shielder = pools[1];
        opm.Obj_Thief = pools[2];
        opm.Obj_Wizard = pools[3];
        opm.Obj_Charger = pools[4];
        opm.Obj_Assassin = pools[5];
        opm.Obj_Named = pools[6];
        opm.Obj_Tanker = pools[7];
        opm.Obj_Stalker = pools[8];
        opm.Obj_Ghost = pools[9];

        // not pooled (instantiated, destroyed at death): the boss and run mode's monsters
        Boss boss = Mon<Boss>("Boss_MasterYi", 0);
        boss.IsBoss = true;
        // Five empty slots; Kit.Finish fills only single references of listed types, so arrays
        // stay as given.
        boss.BattlePattern = new GameObject[5];
        boss.BattlePatternImg = Assets<Sprite>("BattlePatternImg", 2);
        boss.TimerUI = timerUI;
        boss.StunIcon = Sprite("Boss_StunIcon", "Boss_MasterYi", false);
        // An inactive child tagged Enemy with a solid 2.6 by 2 box, linked back to the boss.
        boss.Shield = At("Boss_Shield", "Boss_MasterYi", 0, 0, 0, false, "Enemy");
        Box("Boss_Shield", 2.6f, 2);
        Kit.C<Boss_Shield>("Boss_Shield").Boss = boss;
        boss.Eff_Heal = Ps("Boss_Eff_Heal", "Boss_MasterYi");
        boss.Eff_Heal.gameObject.SetActive(false);
        Monster runWarrior = Mon<Monster>("Run_Warrior", 1);
        Minion_Tank runTank = Mon<Minion_Tank>("Run_Tank", 1);
        runTank.Bullet = fireball.gameObject;
        // Both run-mode monsters are flagged IsBoss, as the boss is.
        runWarrior.IsBoss = runTank.IsBoss = true;

        // Respawn starts inactive and tagged; the props below are its children.
        RespawnManager rm = Kit.C<RespawnManager>(Kit.Obj("Respawn", null, false, "Respawn").name);
        rm.Player = player;
        rm.GM = gm;
        rm.MonsterName = MonsterNames;
        rm.Boss = new[] { boss.gameObject };

        // props on the field (under Respawn, so they appear with a stage): a dropped item, a crate the
        // player pushes, a barrel the player breaks
        At("Item_Dropped", "Respawn", -6, 0.3f);
        Kit.C<MeshRenderer>("Item_Dropped");
        Kit.C<MeshCollider>("Item_Dropped");
        Body("Item_Dropped", false);
        Item_Dropped dropped = Kit.C<Item_Dropped>("Item_Dropped");
        // Three empty slots, which Kit.Finish leaves as they are.
        dropped.ItemSlot = new GameObject[3];
        dropped.ItemImg = Assets<Material>("ItemMat", 4);
        // Tagged Object, with a trigger box and a gravity-free body.
        At("Crate", "Respawn", 4, 0.3f, 0, null, "Object");
        Sprite("Crate");
        Box("Crate", 1, 1, true);
        Body("Crate", false);
        At("Barrel", "Respawn", 6, 0.3f);
        Sprite("Barrel");
        Box("Barrel", 1, 1, true);
        Kit.C<BreakObject>("Barrel");

        JungleManager jm = Kit.C<JungleManager>("JungleManager");
        jm.GM = gm;
        jm.PM = pm;
        jm.Player = player;
        // The warrior prefab is the only monster JungleManager gets.
        jm.Monster = new[] { pools[0].gameObject };
        jm.BossMonster = boss.gameObject;
        // Both enemy references start as the player object.
        jm.RightEnemy = jm.LeftEnemy = player;

        RunModeManager runM = Kit.C<RunModeManager>("RunModeManager");
        runM.GM = gm;
        runM.PM = pm;
        runM.Player = player;
        // The dead zone sits 15 units left of the origin.
        runM.DeadZone = At("DeadZone", null, -15, 0);
        Kit.C<SpriteRenderer>("DeadZone");
        runM.Monster = new[] { runWarrior.gameObject, runTank.gameObject };
        runM.RightEnemy = player;

        // item slots (world objects: a tap empties one) and the equipped item
        GameObject[] slots = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject slot = Sprite("Item" + i);
            slot.transform.position = new Vector3(-1 + i, 4, 0);
            Kit.C<Item>(slot.name).ItemImg = Assets<Sprite>("ItemImg", 4);
            Kit.C<ItemOff>(slot.name).Item = slot;
            return slot;
        }).ToArray();
        ItemActive itemActive = Kit.C<ItemActive>("ItemActive");
        itemActive.PM = pm;
        itemActive.GM = gm;
        // Menu_Item is a menu-side name; its ItemManager is reused if the menu built one first in
        // the same kit session, else added.
        itemActive.IM = Kit.C<ItemManager>("Menu_Item");
        itemActive.ItemImgs = Assets<Sprite>("ItemActiveImg", 8);
        itemActive.ItemSlot = Kit.Img("ItemSlot", "PlayUI");

        Kit.Txt("FPSTxt", "PlayUI");
        Kit.C<FPS>("FPSTxt").FPSTxt = Kit.C<Text>("FPSTxt");
        // Pause sits on an Image, not a Button, so click does not find it.
        Kit.Img("Button_Pause", "PlayUI");
        Kit.C<Pause>("Button_Pause").GM = gm;

        // pause menu and results
        Kit.Obj("Menu_Pause", null, false, "Menu");
        Kit.Btn("Button_UnPause", "Menu_Pause", gm.UnPause);
        Kit.Btn("Button_GoHome", "Menu_Pause", restart.GoHome);

        ResultManager res = Kit.C<ResultManager>(Kit.Obj("ResultUI", null, false).name);
        res.GM = gm;
        res.ClearUI = Kit.Obj("ClearUI", "ResultUI", false);
        res.FailedUI = Kit.Obj("FailedUI", "ResultUI", false);
        res.OverUI = Kit.Obj("OverUI", "ResultUI", false);
        // Made inactive here; Btn below adds an Image, a Button and a listener to the same object
        // that plays the rewarded video and hides the button.
        res.ExtraAds = Kit.Obj("ExtraAds", "ResultUI", false);
        AdsManager ads = Kit.C<AdsManager>("AdsManager");
        Kit.Btn("ExtraAds", "ResultUI", () => { ads.ShowExtraRewardedVideo(); res.ExtraAds.SetActive(false); });
        res.RewardBoard = Kit.Obj("RewardBoard", "ResultUI", false);
        // Txt adds text to the RewardBoard object just made, leaving it inactive.
        Kit.Txt("RewardBoard", "ResultUI", "NEW ITEM!");
        Kit.Txt("Txt_Clear", "ClearUI", "STAGE CLEAR");
        // Obj makes each star inactive first, as Txt does not touch the active state; each shows
        // "*".
        res.Starts = Enumerable.Range(0, 3).Select(i =>
        {
            Kit.Obj("Star" + i, "ClearUI", false);
            return Kit.Txt("Star" + i, "ClearUI", "*").gameObject;
        }).ToArray();
        res.NoDamage = Kit.Txt("NoDamage", "ClearUI", "NO DAMAGE");
        res.FullCombo = Kit.Txt("FullCombo", "ClearUI", "FULL COMBO");
        res.NoDamage.gameObject.SetActive(false);
        res.FullCombo.gameObject.SetActive(false);
        res.Eff_Reward = new[] { Ps("Eff_Reward0", "ResultUI"), Ps("Eff_Reward1", "ResultUI") };
        res.RankImg = Kit.Img("RankImg", "OverUI");
        res.RankImg.gameObject.SetActive(false);
        res.GoldTxt = Kit.Txt("GoldTxt", "OverUI", "0");
        res.KillTxt = Kit.Txt("KillTxt", "OverUI", "0");
        res.AS = Kit.C<AudioSource>("ResultUI");
        res.StarSound = Assets<AudioClip>("StarSound", 3);
        Kit.Btn("Button_NextStage", "ClearUI", res.NextStage);
        Kit.Btn("Button_ReStart", "ClearUI", res.ReStart);
        Home("Button_Home", "ClearUI", gm);
        Kit.Txt("Txt_Failed", "FailedUI", "FAILED");
        Kit.Btn("Button_ReStart_Failed", "FailedUI", res.ReStart);
        Home("Button_Home_Failed", "FailedUI", gm);
        Kit.Txt("Txt_Over", "OverUI", "GAME OVER");
        Kit.Btn("Button_ResultSkip", "OverUI", res.ResultSkip);
        Kit.Btn("Button_ReStart_Over", "OverUI", res.ReStart);
        Home("Button_Home_Over", "OverUI", gm);

        // the game manager: managers, play UI, marks, sounds
        gm.RunM = runM;
        gm.JM = jm;
        gm.SE = Kit.C<StageEnter>("StageEnter");
        gm.TM = Kit.C<TutorialManager>("TutorialManager");
        gm.PTM = Kit.C<PotionManager>("Menu_Potion");
        gm.MM = Kit.C<MainManager>("MainManager");
        gm.BM = bm;
        gm.RM = rm;
        gm.PM = pm;
        gm.em = Kit.C<EquipmentManager>("EquipmentManager");
        gm.Skill = skill;
        gm.Player = player;
        gm.Respawn = rm.gameObject;
        gm.AttackButton = Kit.Obj("AttackButton");
        gm.BossAttackButton = Kit.Obj("BossAttackButton");
        // Obj makes the mark inactive, then Txt gives it its text.
        gm.Mark_GameOver = Kit.Obj("Mark_GameOver", "PlayUI", false);
        Kit.Txt("Mark_GameOver", "PlayUI", "GAME OVER");
        gm.ScoreTxt = Kit.Txt("ScoreTxt", "PlayUI", "Score 0");
        gm.ComboTxt = Kit.Txt("ComboTxt", "PlayUI", "0 COMBO");
        Kit.C<Shake>("ComboTxt");
        gm.Restart = restart.gameObject;
        gm.PlayUI = Kit.Obj("PlayUI");
        gm.MainUI = Kit.Obj("MainUI");
        gm.ResultUI = res.gameObject;
        gm.Menu_Pause = Kit.Obj("Menu_Pause");
        gm.Mark_Ready = Kit.Obj("Mark_Ready", "PlayUI", false);
        Kit.Txt("Mark_Ready", "PlayUI", "READY");
        // Inactive countdown marks: Mark_Start0 shows "3", Mark_Start1 "2", Mark_Start2 "1".
        gm.Mark_Start = Enumerable.Range(0, 3).Select(i =>
        {
            Kit.Obj("Mark_Start" + i, "PlayUI", false);
            return Kit.Txt("Mark_Start" + i, "PlayUI", (3 - i).ToString()).gameObject;
        }).ToArray();
        gm.Txt_NumberOfMonster = Kit.Txt("Txt_NumberOfMonster", "PlayUI");
        gm.Txt_Exp = Kit.Txt("Txt_Exp", "PlayUI");
        gm.AttackRangeBar = Kit.Obj("AttackRangeBar");
        gm.ButtonActive = Kit.Obj("ButtonActive", "PlayUI", false);
        gm.MainCamera = camera;
        gm.BonFire = Kit.Obj("BonFire");
        gm.StormGuage = Kit.Img("StormGuage", "PlayUI");
        gm.PlayerImg = playerImg;
        gm.BossHPBar = Kit.Obj("BossHPBar");
        gm.TimerUI = timerUI;
        gm.StageNumTxt = Kit.Txt("StageNumTxt", "PlayUI");
        gm.Items = slots;
        // RankTxt is not made in this file; C returns the object of that name if one exists, else
        // a new root object with a Text.
        gm.RankTxt = Kit.C<Text>("RankTxt");
        Kit.Img("RankIcon_Play", "PlayUI");
        gm.InstanteGoldTxt = Kit.Txt("InstanteGoldTxt", "PlayUI", "0");
        gm.InstanteRPTxt = Kit.Txt("InstanteRPTxt", "PlayUI", "0");
        gm.MonsterAS = Kit.C<AudioSource>(Kit.Obj("MonsterAS", "GameManager").name);
        gm.MonsterAS2 = Kit.C<AudioSource>(Kit.Obj("MonsterAS2", "GameManager").name);
        // One AudioSource shared by the game manager and the background manager.
        gm.BackGroundAS = bm.BackGroundAS = Kit.C<AudioSource>(Kit.Obj("BackGroundAS", "GameManager").name);
        gm.BackGroundAC = Assets<AudioClip>("BGM", 5);
        gm.Eff_Circle = Ps("Eff_Circle", "Player");
        gm.Eff_Light = Ps("Eff_Light", "Player");
        // Gathered from every scene object present at this point, menu side included; sources
        // Kit.Finish adds afterwards are not in it.
        gm.AllAudios = Engine.SceneObjects.Select(g => g.GetComponent<AudioSource>()).Where(a => a != null).ToArray();
    }

    // a result screen's home button: its Restart sets the time scale back to 1 when the result shows
    static void Home(string name, string parent, GameManager gm)
    {
        // The Restart sits on the button's own object; it gets the game manager and the button
        // calls its GoHome.
        Restart r = Kit.C<Restart>(Kit.Obj(name, parent).name);
        r.GM = gm;
        Kit.Btn(name, parent, r.GoHome);
    }

    static Eff_Dead Effect(string name)
    {
        // Registers the effect as a prefab and returns its Eff_Dead, which the pool manager keeps.
        Kit.Prefab(name);
        Kit.C<SpriteRenderer>(name);
        Kit.C<ParticleSystemRenderer>(name);
        return Kit.C<Eff_Dead>(name);
    }

    // a monster prefab: tagged Enemy, a 1 x 2 box with a rigidbody, its image and its marks below it
    static T Mon<T>(string name, int marks) where T : Monster
    {
        GameObject go = Kit.Prefab(name);
        go.tag = "Enemy";
        go.layer = 8;
        Box(name, 1, 2);
        Body(name, false);
        T m = Kit.C<T>(name);
        // Only the ten pooled kinds get a Pool_Monster; for the rest Pool stays null.
        if (System.Array.IndexOf(MonsterNames, name) >= 0)
        {
            m.Pool = Kit.C<Pool_Monster>(name);
        }
        // The image is a child named after the monster, such as Warrior_Img.
        m.MonsterImg = Anim(name + "_Img", name).gameObject;
        m.PatternObjs = Enumerable.Range(0, marks).Select(i =>
        {
            // Marks stack down from the monster's centre 0.9 apart at z -2: the first at y -0.9,
            // the third at -2.7.
            At(name + "_Mark" + i, name, 0, -0.9f - 0.9f * i, -2);
            Kit.C<SpriteRenderer>(name + "_Mark" + i);
            return Kit.Obj(name + "_Mark" + i);
        }).ToArray();
        // Each monster gets its own two PatternImg sprites and three attacked sounds named after
        // it.
        m.PatternImg = Assets<Sprite>("PatternImg", 2);
        m.AttackedSound = Assets<AudioClip>(name + "_AttackedSound", 3);
        return m;
    }
}
