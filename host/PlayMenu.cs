/*
 * Menu side of Scene_Play as the editor scene holds it: the main menu (MainUI) with its managers, shops,
 * windows, map and 150 stage buttons, the cross-promotion popup, the tutorial and the escape handling, each
 * button wired to its handler in src/. Windows the code opens later start inactive and tagged Menu.
 * The play side (host/PlayField.cs) is referred to by name: GameManager, PlayUI, Menu_Pause, RankIcon_Play.
 */
using System;
using System.Linq;
using CompleteProject;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the menu half of the scene in one pass. Build fetches the GameManager and MainManager and
/// sets up the two root escape handlers. It then calls Economy, MainScreen, Shops, Items, Potions,
/// Boxes, Options, Map and Others in that order, each creating named objects through Kit and wiring
/// their fields and click handlers. The two managers sit in static fields that the later steps
/// read, so they are set before any Window call. Window, High, Button, Txt and Assets are the
/// shared helpers: a Window is a hidden Menu-tagged object with a close button and its own Esc, and
/// High names the inner windows that hold that Esc back.
/// </summary>
static class PlayMenu
{
    /// <summary>
    /// Stages and Worlds give 30 stages per world, the divisor Map uses to place stage buttons;
    /// Stances, Skills and Skins size both the shop button rows and their sprite arrays.
    /// </summary>
    const int Stances = 4, Skills = 5, Skins = 9, Stages = 150, Worlds = 5;
    /// <summary>
    /// Boss stages are the last stage of each 30-stage world; this one array feeds gm.BossStage and
    /// each stage button's Boss flag, so both always agree.
    /// </summary>
    static readonly int[] BossStages = { 30, 60, 90, 120, 150 }, TutorialStages = { 1 };
    /// <summary>
    /// One guide line per language, five entries; Map reads indices 0 to 4, so the length must stay
    /// five.
    /// </summary>
    static readonly string[] EndlessGuides =
    {
        "Endless: waves never stop. Kill to rank up.", "무한 모드: 처치 수로 랭크가 오릅니다.",
        "Infinito: mate para subir de rank.", "Infinito: mata para subir de rango.", "無盡模式：擊殺提升段位。"
    };
    /// <summary>
    /// Same five-language layout as EndlessGuides; Others reads indices 0 to 4.
    /// </summary>
    static readonly string[] RebirthGuides =
    {
        "Rebirth: back to level 1 for a stat point.", "환생: 레벨 1로 돌아가 스탯 포인트를 얻습니다.",
        "Renascer: volte ao nível 1 e ganhe um ponto.", "Renacer: vuelve al nivel 1 y gana un punto.", "轉生：回到1級，獲得屬性點。"
    };

    /// <summary>
    /// Set by Build and read by every builder method, including Window.
    /// </summary>
    static GameManager gm;
    static MainManager mm;

    /// <summary>
    /// The call order matters: mm must exist before the first Window call, because Window stores it
    /// on each new Esc, and Economy must run before MainScreen and Map, which read its prices and
    /// stage rewards.
    /// </summary>
    public static void Build()
    {
        // Each Kit.C is called before the matching Kit.Obj on the same name, the pattern this file
        // uses throughout.
        gm = Kit.C<GameManager>("GameManager");
        Kit.Obj("GameManager", tag: "GameManager");
        Kit.Obj("MainUI");
        Esc escMain = Kit.C<Esc>("Esc_Main");      // made first: it looks for open windows before their own Esc closes them
        Kit.Obj("Esc_Main", "MainUI");
        mm = Kit.C<MainManager>("MainManager");
        escMain.MM = mm;
        escMain.IsMain = true;
        Esc escPlay = Kit.C<Esc>("Esc_Play");
        Kit.Obj("Esc_Play", "PlayUI");
        escPlay.MM = mm;
        // The play-side escape is both main and play, and opens the pause menu instead of the exit
        // window.
        escPlay.IsMain = escPlay.IsPlay = true;
        escPlay.OpenObj = Kit.Obj("Menu_Pause");
        Kit.LeaveEmpty(escMain, "Obj", "HighObj", "HighObj2");
        Kit.LeaveEmpty(escPlay, "Obj", "HighObj", "HighObj2");

        ButtonSoundManager bsm = Kit.C<ButtonSoundManager>("ButtonSoundManager");
        bsm.AS = Kit.C<AudioSource>("ButtonSoundManager");
        // Runs before MainScreen, whose store texts format gm.BambooOrigin, gm.BambooPrice,
        // gm.KeyOrigin and gm.KeyPrice; run later, those texts would be built from unset values.
        Economy();
        MainScreen(bsm);
        // The exit window gets no opener button here, so it is reached through Esc_Main's OpenObj.
        escMain.OpenObj = Window("Menu_Exit", null);
        Txt("ExitTxt", "Menu_Exit", "Quit the game?");
        // The quit button calls EscapeApp on the Esc that Window has just attached to Menu_Exit.
        Button("ExitApp", "Menu_Exit", Kit.C<Esc>("Menu_Exit").EscapeApp);
        Shops();
        Items();
        Potions(bsm);
        Boxes();
        Options();
        Map();
        Others();
    }

    // GameManager's menu data: prices, stage kinds and rewards, ranks
    static void Economy()
    {
        gm.BambooOrigin = 10;
        gm.BambooPrice = 20;
        gm.KeyOrigin = 7;
        gm.KeyPrice = 30;
        gm.BossStage = BossStages;
        gm.TutorialStage = TutorialStages;
        // Produces 151 entries so stage numbers index directly, with [0] unused: stage 10 gives 2,
        // stage 15 gives 1 and stage 7 gives 0. Multiples of 10 are tested first, so stage 30 gets
        // 2, not 1.
        gm.StageReward = Enumerable.Range(0, Stages + 1).Select(s => s == 0 ? 0 : s % 10 == 0 ? 2 : s % 5 == 0 ? 1 : 0).ToArray();
        // Assets("Rank_", 7) yields seven sprites named Rank_0 to Rank_6, one per entry of
        // RankTxts.
        gm.RankImgs = Assets<Sprite>("Rank_", 7);
        gm.RankTxts = new[] { "Unranked", "Bronze", "Silver", "Gold", "Platinum", "Diamond", "Master" };
        // Six kill counts against seven rank names and sprites.
        gm.RankKills = new[] { 50, 100, 200, 350, 550, 800 };
        // Two icons: one on the main screen and one on the play side.
        gm.RankIcons = new[] { Kit.Img("RankIcon", "MainUI"), Kit.C<Image>("RankIcon_Play") };
        gm.RankTxt = Txt("RankTxt", "MainUI");
        gm.MainUI = Kit.Obj("MainUI");
    }

    // the main screen: MainManager's texts, stores, rebirth and stat buttons, cover, popup, donations, dev buttons
    static void MainScreen(ButtonSoundManager bsm)
    {
        gm.MM = mm;
        mm.GM = gm;
        mm.BSM = bsm;
        mm.RefillCoolTime = 10;
        mm.DevelopMode = true;
        mm.UIAS = Kit.C<AudioSource>("UIAS");
        Kit.Obj("UIAS", "MainManager");
        mm.UIAC = Assets<AudioClip>("UI_", 2);
        mm.WhiteCover = new Sprite { name = "WhiteCover" };
        mm.SceneCover = Kit.Img("SceneCover");
        mm.Txt_Gold = Txt("Txt_Gold", "MainUI");
        mm.Txt_RP = Txt("Txt_RP", "MainUI");
        mm.Txt_Bamboo = Txt("Txt_Bamboo", "MainUI");
        mm.Txt_Key = Txt("Txt_Key", "MainUI");
        mm.LvTxt = Txt("Txt_Level", "MainUI");
        mm.StatPointTxt = Txt("Txt_StatPoint", "MainUI");
        mm.ReFillTimeTxt = Txt("ReFillTimeTxt", "MainUI");
        mm.RewardTimeLeft = Txt("RewardTimeLeft", "MainUI");

        mm.BambooStore = Window("Menu_BambooStore", "Open_Bamboo", label: "+");
        // These strings are fixed at build time from Economy's values: with the numbers above they
        // read "+10 bamboo for 20 RP" and "+7 keys for 30 RP".
        Txt("BambooPrice", "Menu_BambooStore", string.Format("+{0} bamboo for {1} RP", gm.BambooOrigin, gm.BambooPrice));
        Button("BuyBamboo", "Menu_BambooStore", mm.BuyBamboo);
        mm.KeyStore = Window("Menu_KeyStore", "Open_Key", label: "+");
        Txt("KeyPrice", "Menu_KeyStore", string.Format("+{0} keys for {1} RP", gm.KeyOrigin, gm.KeyPrice));
        Button("BuyKey", "Menu_KeyStore", mm.BuyKey);

        StatManager st = Kit.C<StatManager>("Menu_Stat");
        GameObject stat = Window("Menu_Stat", "Open_Stat", label: "Stat");
        // The stat window is opened from two places: the Open_Stat button that Window creates and
        // this "+" button, which starts hidden.
        mm.Button_Plus = Button("Button_Plus", "MainUI", () => stat.SetActive(true), "+").gameObject;
        mm.Button_Plus.SetActive(false);
        st.MM = mm;
        st.BtnATR = Button("LvUp_ATR", "Menu_Stat", st.LvUp_ATR).gameObject;
        st.BtnHP = Button("LvUp_Hp", "Menu_Stat", st.LvUp_Hp).gameObject;
        st.BtnGold = Button("LvUp_Gold", "Menu_Stat", st.LvUp_Gold).gameObject;
        st.BtnRP = Button("LvUp_RP", "Menu_Stat", st.LvUp_RP).gameObject;
        st.TxtTotalLevel = Txt("Stat_TotalLevel", "Menu_Stat");
        st.TxtTotalKill = Txt("Stat_TotalKill", "Menu_Stat");
        st.TxtStatPoint = Txt("Stat_Point", "Menu_Stat");
        st.TxtATR = Txt("Stat_ATR", "Menu_Stat");
        st.TxtHP = Txt("Stat_HP", "Menu_Stat");
        st.TxtGold = Txt("Stat_Gold", "Menu_Stat");
        st.TxtRP = Txt("Stat_RP", "Menu_Stat");

        RebirthManager rb = Kit.C<RebirthManager>("Menu_Rebirth");
        Window("Menu_Rebirth", "Button_Rebirth", label: "Rebirth");
        // Window already made Button_Rebirth as the rebirth window's opener; this call hides it
        // and hands it to MainManager.
        mm.Button_Rebirth = Kit.Obj("Button_Rebirth", active: false);
        rb.MM = mm;
        // Each name must be a public field of RebirthManager: GetField returns null for a missing
        // name, and SetValue on null throws NullReferenceException.
        foreach (string f in new[] { "NeedLevelTxt", "NeedRPTxt", "ClearMapWarning", "RequireTxt", "RewardTxt", "RebirthTxt", "RewardStatTxt" })
        {
            typeof(RebirthManager).GetField(f).SetValue(rb, Txt("Rebirth_" + f, "Menu_Rebirth"));
        }
        rb.RewardRPTxt = Txt("Rebirth_RewardRPTxt", "Menu_Rebirth", "+1 stat point");
        Button("Rebirth", "Menu_Rebirth", mm.Rebirth);

        RewardManager rw = Kit.C<RewardManager>("Menu_Reward");
        mm.RewardWindow = Window("Menu_Reward", null);
        rw.GM = gm;
        rw.RankImg = Kit.Img("Reward_RankImg", "Menu_Reward");
        rw.BoxImg = Kit.Img("Reward_BoxImg", "Menu_Reward");
        rw.BoxSprite = Assets<Sprite>("Box_", 3);
        // Seven counts, one per rank in RankTxts.
        rw.NumberOfRewardBox = new[] { 0, 1, 2, 1, 2, 1, 2 };
        rw.NumberText = Txt("Reward_Number", "Menu_Reward");

        PopUp pop = Kit.C<PopUp>("PopUp");
        // The chained assignment gives MainManager and PopUp the same popup object.
        mm.obj_reply_alba_popup = pop.obj_popup = Window("Popup_CrossPromotion", null);
        Txt("CrossPromotionTxt", "Popup_CrossPromotion", "Try our new game!");
        Button("GoToApp", "Popup_CrossPromotion", mm.GoToApp);

        Purchaser pu = Kit.C<Purchaser>("Purchaser");
        pu.mm = mm;
        mm.obj_donation = Window("Menu_Donation", "Open_Donation", label: "Donate");
        // Seven purchase actions, each becoming a button named after its method, for example
        // Buy_Donate_1k.
        UnityAction[] buys = { pu.Buy_Donate_1k, pu.Buy_Donate_5k, pu.Buy_Donate_9k, pu.BuyConsumable, pu.BuyNonConsumable, pu.BuySubscription, pu.RestorePurchases };
        foreach (UnityAction a in buys)
        {
            Button(a.Method.Name, "Menu_Donation", a);
        }
        mm.obj_thanks = Window("Menu_Thanks", null);
        Txt("ThanksTxt", "Menu_Thanks", "Thank you!");

        Kit.Obj("DevPanel", "MainUI");
        // Dev buttons are named after their methods like the donation buttons. They all sit in
        // DevPanel, which is created active.
        foreach (UnityAction a in new UnityAction[] { mm.CheatRP, mm.CheatStage, mm.CheatLvUp, mm.ClearMoney, mm.ClearData })
        {
            Button(a.Method.Name, "DevPanel", a);
        }
        // The method name is used as it stands, since the button name is passed explicitly.
        Button("AcivementCheck", "MainUI", mm.AcivementCheck, "Achievements");
        Button("RankingCheck", "MainUI", mm.RankingCheck, "Leaderboards");
        Kit.C<RankManager>("RankManager").GM = gm;
        Kit.Obj("RankManager", "MainUI");
        SceneClose sc = Kit.C<SceneClose>("Cover_Close");
        sc.SceneCover = Kit.Img("Cover_Close");
        Kit.Obj("Cover_Close", active: false);
    }

    // styles (stances), skills and skins: info, cost and a confirm button over a row of StanceButtons
    static void Shops()
    {
        // The three shops share one array of three confirm-button sprites.
        Sprite[] confirm = Assets<Sprite>("Confirm_", 3);
        StanceManager stm = Kit.C<StanceManager>("Menu_Stance");
        // Shop builds the window, info objects and buttons first; the Kit.C lookups below then
        // fetch those objects by name. The lambda sets each button's manager before returning its
        // select handler.
        Shop("Stance", "Style", Stances, sb => { sb.STM = stm; return sb.SelectStance; }, stm.ConfirmStance);
        stm.MM = mm;
        stm.StanceImgs = Assets<Sprite>("Stance_", Stances);
        stm.ConfirmButtonImgs = confirm;
        stm.InfoImg = Kit.C<Image>("Stance_InfoImg");
        stm.InfoTxt = Kit.C<Text>("Stance_Info");
        stm.CostTxt = Kit.C<Text>("Stance_Cost");
        stm.Button_Confirm = Kit.Obj("ConfirmStance");
        // Costs are indexed by stance number, so entry 0 is the free starting style; length
        // matches Stances.
        stm.Stance_Cost = new[] { 0, 300, 500, 800 };

        SkillManager skm = Kit.C<SkillManager>("Menu_Skill");
        Shop("Skill", "Skill", Skills, sb => { sb.SKM = skm; return sb.SelectSkill; }, skm.ConfirmStance);
        skm.MM = mm;
        skm.ItemImgs = Assets<Sprite>("Skill_", Skills);
        skm.ConfirmButtonImgs = confirm;
        skm.InfoImg = Kit.C<Image>("Skill_InfoImg");
        skm.InfoTxt = Kit.C<Text>("Skill_Info");
        skm.CostTxt = Kit.C<Text>("Skill_Cost");
        skm.Button_Confirm = Kit.Obj("ConfirmSkill");
        // Five costs, one per skill.
        skm.Stance_Cost = new[] { 0, 200, 400, 600, 800 };

        SkinManager snm = Kit.C<SkinManager>("Menu_Skin");
        Shop("Skin", "Skin", Skins, sb => { sb.SNM = snm; return sb.SelectSkin; }, snm.ConfirmStance);
        snm.MM = mm;
        snm.ItemImgs = Assets<Sprite>("Skin_", Skins);
        snm.ConfirmButtonImgs = confirm;
        snm.InfoImg = Kit.C<Image>("Skin_InfoImg");
        snm.InfoTxt = Kit.C<Text>("Skin_Info");
        snm.CostTxt = Kit.C<Text>("Skin_Cost");
        snm.Button_Confirm = Kit.Obj("ConfirmSkin");
        // Nine costs, one per skin, from 0 to 800 in steps of 100.
        snm.Skin_Cost = new[] { 0, 100, 200, 300, 400, 500, 600, 700, 800 };
    }

    /// <summary>
    /// For kind "Skin" this creates Menu_Skin opened by Open_Skin, Skin_InfoImg, Skin_Info,
    /// Skin_Cost, ConfirmSkin and buttons Skin0 to Skin8, each carrying its index as StanceNumber.
    /// </summary>
    static void Shop(string kind, string label, int n, Func<StanceButton, UnityAction> select, UnityAction confirm)
    {
        string w = "Menu_" + kind;
        Window(w, "Open_" + kind, label: label);
        Kit.Img(kind + "_InfoImg", w);
        Txt(kind + "_Info", w);
        Txt(kind + "_Cost", w);
        Button("Confirm" + kind, w, confirm);
        for (int i = 0; i < n; i++)
        {
            StanceButton sb = Kit.C<StanceButton>(kind + i);
            sb.StanceNumber = i;
            Button(kind + i, w, select(sb));
        }
    }

    // the item shop (ItemTable / ItemName), its bag and guide, and the equipment upgrade window
    static void Items()
    {
        // Row count drives the item sprites, base items, costs and shop buttons, so all of them
        // share one index per CSV row.
        var table = CSVReader.Read("ItemTable");
        int n = table.Count;
        const string w = "Menu_Item";
        ItemManager im = Kit.C<ItemManager>(w);
        Window(w, "Open_Item", label: "Item");
        Kit.C<BagManager>(w).IM = im;
        im.MM = mm;
        im.ItemImgs = Assets<Sprite>("Item_", n);
        // One level sprite per level from 0 to the highest Level in the table: a max of 3 gives
        // ItemLevel_0 to ItemLevel_3. An empty ItemTable makes Max throw
        // InvalidOperationException.
        im.LevelImgs = Assets<Sprite>("ItemLevel_", table.Max(r => (int)r["Level"]) + 1);
        im.ConfirmButtonImgs = Assets<Sprite>("Confirm_", 3);
        im.CostTypeImg = new[] { new Sprite { name = "Gold" }, new Sprite { name = "RP" } };
        im.BaseItem = table.Select(r => (int)r["BaseItem"]).ToArray();
        im.Stance_Cost = table.Select(r => (int)r["Cost"]).ToArray();
        im.NameTxt = Txt("ItemShop_Name", w);
        im.InfoImg = Kit.Img("ItemShop_InfoImg", w);
        im.CostTxt = Txt("ItemShop_Cost", w);
        im.CostIcon = Kit.Img("ItemShop_CostIcon", w);
        im.Locker = Kit.Img("ItemShop_Locker", w).gameObject;
        im.BaseItemImg = Kit.Img("ItemShop_BaseItem", w);
        im.CheckMark = Kit.Img("ItemShop_CheckMark", w).gameObject;
        // ItemSpecs, PosY and Infos are parallel five-entry arrays: each spec has a text named
        // ItemShop_<spec> and a vertical offset 30 units below the previous one.
        im.ItemSpecs = new[] { "ATR", "HP", "Gold", "Exp", "Mana" };
        im.PosY = new[] { 0, -30, -60, -90, -120 };
        im.Infos = im.ItemSpecs.Select(s => Txt("ItemShop_" + s, w)).ToArray();
        im.Button_Confirm = Button("ConfirmItem", w, im.ConfirmStance).gameObject;
        im.Items = new GameObject[n];
        for (int i = 0; i < n; i++)
        {
            // Shop items reuse StanceButton with Item set, so SelectItem reports to ItemManager
            // instead of a stance manager.
            StanceButton sb = Kit.C<StanceButton>("ShopItem" + i);
            sb.StanceNumber = i;
            sb.Item = true;
            sb.ITM = im;
            im.Items[i] = Button("ShopItem" + i, w, sb.SelectItem).gameObject;
            sb.ItemImg = Kit.Img("ShopItem" + i + "Img", "ShopItem" + i);
        }

        // EquipmentManager is always on: its OnEnable wakes the (hidden) window once so the items load their levels
        EquipmentManager em = Kit.C<EquipmentManager>("EquipmentManager");
        Kit.Obj("EquipmentManager", "MainUI");
        gm.em = em;
        em.gm = gm;
        const string e = "Menu_Equipment";
        em.menu_equipment = Window(e, null);
        // Ten upgrade chances falling from 1 to .25; their count becomes every equipment's lv_max
        // below.
        em.up_chance = new[] { 1f, .9f, .8f, .7f, .6f, .5f, .4f, .35f, .3f, .25f };
        em.item_imgs = Assets<Sprite>("Equip_", 4);
        em.info_imgs = Assets<Sprite>("EquipInfo_", 4);
        em.txt_current_lv = Txt("Equip_Lv", e);
        em.txt_current_stat = Txt("Equip_Stat", e);
        em.txt_current_info = Txt("Equip_Info", e);
        em.txt_current_upinfo = Txt("Equip_UpInfo", e);
        em.txt_current_cost = Txt("Equip_Cost", e);
        em.img_current_item = Kit.Img("Equip_Current", e);
        Kit.C<Shake>("Equip_Current");
        em.img_current_info = Kit.Img("Equip_InfoImg", e);
        em.img_gear = Kit.Img("Equip_Gear", e);
        Button("LvUp", e, em.LvUp);
        // Array order must match equipment_type, since each index is cast to that enum.
        string[] names = { "sword", "armor", "boots", "shoulder" };   // EquipTable's <name>_name / <name>_info columns
        em.item = new Equipment[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            Equipment eq = em.item[i] = Kit.C<Equipment>("Equip_" + names[i]);
            eq.em = em;
            eq.item_name = names[i];
            eq.et = (equipment_type)i;
            eq.lv_max = em.up_chance.Length;
            eq.img_item = Button("Equip_" + names[i], e, eq.Select_Item).image;
        }
        // Copied into a local so the Upgrade button's lambda opens the equipment window.
        GameObject equipment = em.menu_equipment;
        im.Button_Upgrade = Button("Button_Upgrade", w, () => equipment.SetActive(true), "Upgrade").gameObject;

        GuideManager gd = Kit.C<GuideManager>("GuideManager");
        Kit.Obj("GuideManager", "MainUI");
        // The item guide is a child window of Menu_Item; Window names its close button
        // Close_Guide_Item, since only a "Menu_" prefix is stripped.
        gd.ItemGuide = Window("Guide_Item", null, w);
        gd.ItemGuide_LoadName = new[] { "Guide_ATR", "Guide_HP", "Guide_Gold", "Guide_Exp", "Guide_Mana" };
        gd.ItemGuide_TxtList = gd.ItemGuide_LoadName.Select(s => Txt("Item" + s, "Guide_Item")).ToArray();
        // The guide is activated before RunItemGuide runs.
        Button("RunItemGuide", w, () => { gd.ItemGuide.SetActive(true); gd.RunItemGuide(); }, "?");
        // Escape in the item shop waits while either the equipment window or the item guide is
        // open.
        High(w, equipment, gd.ItemGuide);
    }

    static void Potions(ButtonSoundManager bsm)
    {
        const string w = "Menu_Potion";
        PotionManager pm = Kit.C<PotionManager>(w);
        Window(w, "Open_Potion", label: "Potion");
        gm.PTM = pm;
        pm.GM = gm;
        pm.BSM = bsm;
        // Indexed like kinds and picks: [0] is an unused slot, so ATR through Exp cost 100, 100,
        // 150, 150 and 200.
        pm.PotionCosts = new[] { 0, 100, 100, 150, 150, 200 };
        string[] kinds = { "", "ATR", "HP", "Gold", "Mana", "Exp" };
        UnityAction[] picks = { null, pm.SelectATR, pm.SelectHP, pm.SelectGold, pm.SelectMana, pm.SelectExp };
        pm.PotionName = kinds.Select(k => "Potion_" + k).ToArray();   // InfoTable columns, [0] unused
        pm.Potions = new Image[kinds.Length];
        pm.PotionCountTxt = new Text[kinds.Length];
        // Starts at 1 so the empty kind and null action at [0] never become a button; Potions[0]
        // and PotionCountTxt[0] stay null.
        for (int i = 1; i < kinds.Length; i++)
        {
            pm.Potions[i] = Button("Select" + kinds[i], w, picks[i]).image;
            pm.PotionCountTxt[i] = Txt("PotionCount_" + kinds[i], w);
        }
        pm.PotionCostTxt = Txt("PotionCost", w);
        pm.Info = Kit.Obj("PotionInfo", w);
        pm.PotionInfoTxt = Txt("PotionInfoTxt", "PotionInfo");
        pm.CheckImg = Kit.Img("PotionCheck", w);
        pm.Confirm = Button("ConfirmPotion", w, pm.ConfirmPotion);
        pm.ConfirmButton = Assets<Sprite>("PotionConfirm_", 2);
        Button("BuyPotion", w, pm.BuyPotion);
    }

    // box shop and opening window, the rewarded ads
    static void Boxes()
    {
        const string w = "Menu_Box", o = "Menu_OpenBox";
        BoxManager bx = Kit.C<BoxManager>(w);
        GameObject box = Window(w, "Open_Box", label: "Box");
        bx.MM = mm;
        bx.AS = Kit.C<AudioSource>(w);
        bx.BoxAC = Assets<AudioClip>("BoxSound_", 2);
        // Three box tiers, all arrays below indexed 0 to 2 in step with Set0..Set2 and
        // Buy_Box0..Buy_Box2.
        bx.BoxCost = new[] { 150, 1000, 3000 };
        bx.BoxImgs_Close = Assets<Sprite>("BoxClose_", 3);
        bx.BoxImgs_Open = Assets<Sprite>("BoxOpen_", 3);
        bx.RewardImgs = Assets<Sprite>("BoxReward_", 4);
        bx.BoxAdImgList = Assets<Sprite>("BoxAd_", 2);
        UnityAction[] sets = { bx.Set0, bx.Set1, bx.Set2 }, buys = { bx.Buy_Box0, bx.Buy_Box1, bx.Buy_Box2 };
        bx.BoxCountTxt = new Text[3];
        bx.BoxCostTxt = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            Button("Set" + i, w, sets[i]);
            bx.BoxCountTxt[i] = Txt("Box" + i + "Count", w);
            bx.BoxCostTxt[i] = Txt("Box" + i + "Cost", w);
            Button("Buy_Box" + i, w, buys[i]);
        }
        Button("Open_Menu_OpenBox", w, bx.Open_Menu_OpenBox);
        AdsManager ads = Kit.C<AdsManager>("AdsManager");
        ads.Menu_Box = box;
        bx.BoxAdImg = Button("ShowRewardedAd", w, ads.ShowRewardedAd).image;
        // The lambda reads mm.FieldBox when clicked, after this line has assigned it, so the
        // button hides itself after starting the extra rewarded video.
        mm.FieldBox = Button("FieldBox", "MainUI", () => { ads.ShowExtraRewardedVideo(); mm.FieldBox.SetActive(false); }).gameObject;
        mm.FieldBox.SetActive(false);

        // Created before the opening window so the close callback below can capture it.
        GameObject rewardBG = Kit.Obj("RewardBG", o, active: false);
        // This window's close button is named Escape instead of Close_OpenBox; closing runs
        // bx.Escape, hides the reward backdrop, then hides the window.
        bx.Menu_OpenBox = Window(o, null, w, "Escape", () => { bx.Escape(); rewardBG.SetActive(false); });
        bx.Box = Button("OpenBox", o, bx.OpenBox).gameObject;     // the box itself, hidden once it has opened
        bx.BoxImg = bx.Box.GetComponent<Image>();
        Kit.C<Shake>("OpenBox");
        bx.RewardBG = rewardBG;
        bx.RewardImg = Kit.Img("RewardImg", "RewardBG");
        bx.RewardTxt = Txt("RewardTxt", "RewardBG");

        // GuideManager is looked up again by name here, as in Map and Others; only Items places it
        // under MainUI.
        GuideManager gd = Kit.C<GuideManager>("GuideManager");
        GameObject guide = Window("Guide_Box", null, w);
        gd.BoxGuideTxt = Txt("BoxGuideTxt", "Guide_Box");
        gd.BoxGuide_String = new[]
        {
            "Open boxes for RP, gold or bamboo.", "상자를 열어 RP, 골드, 대나무를 얻으세요.", "Abra caixas: RP, ouro ou bambu.",
            "Abre cajas: RP, oro o bambú.", "開箱獲得RP、金幣或竹子。"
        };
        Button("RunBoxGuide", w, () => { guide.SetActive(true); gd.RunBoxGuide(); }, "?");
        // Escape in the box shop waits while the opening window or the box guide is open.
        High(w, bx.Menu_OpenBox, guide);
    }

    // options (sound, vibration, credits, rating, exit) and the one-time rating prompt
    static void Options()
    {
        const string w = "Menu_Option";
        OptionManager om = Kit.C<OptionManager>(w);
        Window(w, "Open_Option", label: "Option");
        om.IsMain = true;
        om.GM = gm;
        om.Options = Kit.Obj("Options", w);
        // Both toggles ignore the new value and just call the manager's control method.
        om.Sound = Kit.Tgl("SoundControl", "Options", v => om.SoundControl());
        om.Vibration = Kit.Tgl("VibrationControl", "Options", v => om.VibrationControl());
        Button("CreditOpen", "Options", om.CreditOpen);
        Button("RatingApp", "Options", om.RatingApp);
        Button("EscapeApp", "Options", om.EscapeApp);
        om.Credits = Kit.Obj("Credits", w, active: false);
        Txt("CreditsTxt", "Credits", "Made by Valsalin");
        Button("OptionOpen", "Credits", om.OptionOpen, "Back");
        // One rating window shared by MainManager and OptionManager.
        GameObject rating = mm.AppRatingMenu = om.AppRating = Window("Menu_AppRating", null);
        Txt("AppRatingTxt", "Menu_AppRating", "Enjoying the game? Rate it for 5 boxes!");
        // Yes runs the manager's handler and then hides the window; No leaves hiding to
        // AppRating_No.
        Button("AppRating_Yes", "Menu_AppRating", () => { om.AppRating_Yes(); rating.SetActive(false); });
        Button("AppRating_No", "Menu_AppRating", om.AppRating_No);
        // The rating prompt holds back escape in both the options window and the exit window.
        High(w, rating, null);
        High("Menu_Exit", rating, null);

        LanguageManager lm = Kit.C<LanguageManager>("LanguageManager");
        Kit.Obj("LanguageManager", "MainUI");
        // Each name must match a public Button_ field on LanguageManager. Open_Map and
        // Open_Endless get their buttons only later in Map; Kit.C is used ahead of the object
        // here, as elsewhere in this file.
        foreach (string f in new[] { "Skin", "Stance", "Skill", "Item", "Box", "Map", "Endless" })
        {
            typeof(LanguageManager).GetField("Button_" + f).SetValue(lm, Kit.C<Text>("Open_" + f));
        }
        // A null parent on a name Button already made, the same call Button uses to write its own
        // label.
        lm.Button_Credit = Txt("CreditOpen", null, "Credit");
        lm.Button_RatingApp = Txt("RatingApp", null, "Rate");
        lm.Button_FanSite = Txt("FanSite", "Options", "Fan site");
        lm.Button_Vibration = Txt("VibrationControl", null, "Vibration");
        lm.Button_Sound = Txt("SoundControl", null, "Sound");
        lm.Button_Exit = Txt("EscapeApp", null, "Exit");
    }

    // the world map with its 150 stage buttons, the stage window, the endless window
    static void Map()
    {
        const string w = "Menu_Map";
        MapManager map = Kit.C<MapManager>(w);
        Window(w, "Open_Map", label: "Map");
        map.GM = gm;
        // One cost per world; the last is 0. UnlockStageCleared below matches BossStages.
        map.UnlockCost = new[] { 300, 600, 1000, 1500, 0 };
        map.UnlockStageCleared = new[] { 30, 60, 90, 120, 150 };
        map.Map = Kit.Img("MapImg", w);
        map.WorldTxt = Txt("WorldTxt", w);
        map.PrevWorldButton = Button("PrevWorld", w, map.PrevWorld, "<").gameObject;
        map.NextWorldButton = Button("NextWorld", w, map.NextWorld, ">").gameObject;
        // Map receives this text as a GameObject so it can show or hide it.
        map.WorkingOn = Txt("WorkingOn", w, "More worlds coming soon").gameObject;
        Button("RunExtreme", w, map.RunExtreme, "Extreme");
        // The "on" marks are children of their mode buttons and start hidden.
        map.ExtremeCheck = Txt("ExtremeCheck", "RunExtreme", "on").gameObject;
        map.ExtremeCheck.SetActive(false);
        Button("RunBlind", w, map.RunBlind, "Blind");
        map.BlindCheck = Txt("BlindCheck", "RunBlind", "on").gameObject;
        map.BlindCheck.SetActive(false);
        // World1 to World5 under MapImg, hidden; stage buttons are parented to them below.
        map.World = Enumerable.Range(1, Worlds).Select(i => Kit.Obj("World" + i, "MapImg", active: false)).ToArray();

        StageEnter se = Kit.C<StageEnter>("StageEnter");
        Kit.Obj("StageEnter", "MainUI");
        gm.SE = se;
        se.GM = gm;
        const string s = "Menu_StageEnter";
        // The stage-entry window lives inside Menu_Map and is shared by every stage button.
        GameObject enter = Window(s, null, w);
        se.Txt_StageNum = Txt("Enter_StageNum", s);
        se.TxtGoal = Txt("Enter_Goal", s);
        se.TxtGoalInfo = Txt("Enter_GoalInfo", s);
        Button("StageStart", s, se.StageStart);
        map.UnlockWindow = Window("Menu_UnlockWorld", null, w);
        map.UnlockCostTxt = Txt("UnlockCostTxt", "Menu_UnlockWorld");
        Button("DoUnlockWorld", "Menu_UnlockWorld", map.DoUnlockWorld);
        // Escape on the map waits while stage entry or the unlock window is open.
        High(w, enter, map.UnlockWindow);

        // Sized Stages + 1 so stage numbers index directly; [0] stays null.
        map.StageSelect = new GameObject[Stages + 1];
        for (int i = 1; i <= Stages; i++)
        {
            string n = "Stage" + i;
            StageSelect ss = Kit.C<StageSelect>(n);
            // (i - 1) / 30 + 1 picks the world: stage 30 goes under World1, stage 31 under World2,
            // stage 150 under World5.
            map.StageSelect[i] = Button(n, "World" + ((i - 1) / 30 + 1), ss.Select, i.ToString()).gameObject;
            ss.SE = se;
            ss.StageEnter = enter;
            ss.StageNumTxt = Kit.C<Text>(n);
            ss.Stage = i;
            ss.Boss = BossStages.Contains(i);
            ss.Tutorial = TutorialStages.Contains(i);
            // Three star objects per stage, named Stage<i>Star1 to Star3, all hidden at start.
            ss.StageRateImgs = Enumerable.Range(1, 3).Select(k => Kit.Obj(n + "Star" + k, n, active: false)).ToArray();
            // Reward markers exist only where Economy gave a reward, every fifth stage; other
            // stages leave Reward unset.
            if (gm.StageReward[i] != 0)
            {
                ss.Reward = Kit.Img(n + "Reward", n).gameObject;
            }
        }

        const string x = "Menu_Endless";
        // A second StageEnter, flagged Endless, drives the endless window with its own title and
        // goal texts.
        StageEnter sx = Kit.C<StageEnter>(x);
        Window(x, "Open_Endless", label: "Endless");
        sx.GM = gm;
        sx.Endless = true;
        sx.Txt_StageNum = Txt("Endless_Title", x);
        sx.TxtGoal = Txt("Endless_Goal", x);
        sx.TxtGoalInfo = Txt("Endless_GoalInfo", x);
        // Both StageEnters share the same two icon objects, which start hidden.
        se.EndlessTypeIcon = sx.EndlessTypeIcon = new[] { Txt("Icon_Swift", x, "Swift"), Txt("Icon_Immortal", x, "Immortal") }
            .Select(t => { t.gameObject.SetActive(false); return t.gameObject; }).ToArray();
        // Each action becomes a button named after its method, such as EndlessStart.
        foreach (UnityAction a in new UnityAction[] { sx.PrevEndless, sx.NextEndless, sx.EndlessStart, sx.JungleStart, sx.RunModeStart })
        {
            Button(a.Method.Name, x, a);
        }
        GuideManager gd = Kit.C<GuideManager>("GuideManager");
        GameObject guide = Window("Guide_Endless", null, x);
        // Five guide texts, one per EndlessGuides entry.
        gd.EndlessTxt = Enumerable.Range(0, 5).Select(i => Txt("EndlessGuide" + i, "Guide_Endless", EndlessGuides[i]).gameObject).ToArray();
        Button("EndlessGuide", x, () => { guide.SetActive(true); gd.EndlessGuide(); }, "?");
        High(x, guide, null);

        // A separate map on the main screen with its own MainWorld1 to MainWorld5 objects, hidden
        // at start.
        MapPosition mp = Kit.C<MapPosition>("MainMap");
        Kit.Obj("MainMap", "MainUI");
        mp.Map = Kit.Img("MainMapImg", "MainMap");
        mp.World = Enumerable.Range(1, Worlds).Select(i => Kit.Obj("MainWorld" + i, "MainMapImg", active: false)).ToArray();
    }

    // guides on the main screen and in the rebirth window, the tutorial
    static void Others()
    {
        GuideManager gd = Kit.C<GuideManager>("GuideManager");
        GameObject main = Window("Guide_Main", null);
        // Guide_Main0 to Guide_Main3 serve both as load names and as the names of the guide's text
        // objects.
        gd.MainGuide_LoadName = Enumerable.Range(0, 4).Select(i => "Guide_Main" + i).ToArray();
        gd.MainGuideTxt = gd.MainGuide_LoadName.Select(s => Txt(s, "Guide_Main")).ToArray();
        Button("RunMainGuide", "MainUI", () => { main.SetActive(true); gd.RunMainGuide(); }, "?");
        GameObject rebirth = Window("Guide_Rebirth", null, "Menu_Rebirth");
        // Five texts filled from RebirthGuides, one per language.
        gd.RebirthTxt = Enumerable.Range(0, 5).Select(i => Txt("RebirthGuide" + i, "Guide_Rebirth", RebirthGuides[i]).gameObject).ToArray();
        Button("RebirthGuide", "Menu_Rebirth", () => { rebirth.SetActive(true); gd.RebirthGuide(); }, "?");
        High("Menu_Rebirth", rebirth, null);

        TutorialManager tm = Kit.C<TutorialManager>("TutorialManager");
        gm.TM = tm;
        tm.Arrow = Txt("Tutorial_Arrow", "MainUI", "Tap Map to start!").gameObject;
        tm.Arrow.SetActive(false);
        // Built directly rather than through Window, so it gets no Close_ button and no Esc from
        // Window; its own button below closes it.
        tm.TutorialPanel = Kit.Obj("Menu_Tutorial", active: false, tag: "Menu");
        Txt("TutorialTxt", "Menu_Tutorial", "Tap right or left: you dash to the nearest enemy on that side and strike.");
        // Closing the tutorial also calls gm.UnPause.
        Button("CloseTutorial", "Menu_Tutorial", () => { tm.TutorialPanel.SetActive(false); gm.UnPause(); });
    }

    // A window: inactive, tagged Menu, opened by a button on the main screen (if any), closed by its close button
    // or by escape (its own Esc).
    static GameObject Window(string name, string opener, string parent = "MainUI", string close = null, UnityAction onClose = null, string label = null)
    {
        // Always starts hidden; the opener, close button, escape or other code shows it.
        GameObject w = Kit.Obj(name, parent, active: false, tag: "Menu");
        if (opener != null)
        {
            // Opener buttons always sit on MainUI, whatever the window's parent.
            Button(opener, "MainUI", () => w.SetActive(true), label);
        }
        // The default close name drops a "Menu_" prefix: Menu_Stat gives Close_Stat. onClose runs
        // before the window is hidden.
        Button(close ?? "Close_" + name.Replace("Menu_", ""), name, () => { onClose?.Invoke(); w.SetActive(false); });
        Esc e = Kit.C<Esc>(name);
        // Reads the static mm, so Window must not run before Build sets it.
        e.MM = mm;
        e.Obj = w;
        return w;
    }

    // the window's escape waits while one of its inner windows is open
    static void High(string window, GameObject high, GameObject high2)
    {
        // Both slots are replaced on each call, so a second High on one window would drop the
        // first call's objects.
        Esc e = Kit.C<Esc>(window);
        e.HighObj = high;
        e.HighObj2 = high2;
    }

    static Button Button(string name, string parent, UnityAction click, string label = null)
    {
        Button b = Kit.Btn(name, parent, click);
        // The label goes on the button's own object, looked up by its name with a null parent.
        if (label != null)
        {
            Kit.Txt(name, null, label);
        }
        return b;
    }

    static Text Txt(string name, string parent, string text = "")
    {
        return Kit.Txt(name, parent, text);
    }

    /// <summary>
    /// Makes n new objects named prefix0 to prefix(n-1), in index order.
    /// </summary>
    static T[] Assets<T>(string prefix, int n) where T : UnityEngine.Object, new()
    {
        return Enumerable.Range(0, n).Select(i => new T { name = prefix + i }).ToArray();
    }
}
