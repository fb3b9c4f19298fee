// The host's part for the battle: the "ClickBattle" scene, the battle's prefabs (Resources) and its bundle prefabs, with the
// scripts, children and colliders that their code looks up, and the clip events that their art would raise.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Battle
{
    // BattleConst.ElementActualCubeWidth: one cell of the puzzle board.
    const float Cell = 93f;

    // The battle's sound effects (BattleConst), blank clips in Resources.
    const string SoundPath = "Sound/Battle/";
    static readonly string[] Sounds = { BattleConst.PetAttackSoundName, BattleConst.PetSkillSoundName, BattleConst.EnemyDieSoundName, BattleConst.FruitMoveSoundName, BattleConst.FruitRemoveSoundName };

    public static void Register()
    {
        Host.RegisterScene("ClickBattle", Scene);
        foreach (string name in Sounds)
        {
            Host.RegisterAsset(SoundPath + name, () => new AudioClip());
        }
        Host.RegisterAsset("Atlas/ClickBattle/ClickBattleAtlas", () => new GameObject("ClickBattleAtlas").AddComponent<UIAtlas>().gameObject);
        Host.RegisterAsset("Prefabs/BattleScene/ClickBattleHUD", ClickBattleHUD);
        Host.RegisterAsset("Prefabs/BattleScene/BattleHUDManager", BattleHUDManager);
        Host.RegisterAsset("Prefabs/BattleScene/SettleUI", SettleUI);
        string[] cubes = { BattleConst.EarthName, BattleConst.WaterName, BattleConst.FireName, BattleConst.WindName };
        for (int i = 0; i < cubes.Length; i++)
        {
            string name = cubes[i];
            eElementCubeType type = (eElementCubeType)i;
            Host.RegisterAsset(BattleConst.BattlePrefabPath + name, () => Cube(name, type));
        }

        // Bundle "units_chr": the enemies (NPC_C NPCTextureName) and the pets (Pet_C PetTextureName).
        foreach (string name in new[] { "enemy_slime", "enemy_goblin", "enemy_golem" })
        {
            string n = name;
            Host.RegisterBundleAsset(n, () => Enemy(n));
        }
        foreach (string kind in new[] { "earth", "water", "fire", "wind" })
        {
            for (int i = 1; i <= 2; i++)
            {
                string n = "unit_" + kind + "_0" + i;
                Host.RegisterBundleAsset(n, () => Pet(n));
            }
        }
        // Bundle "battle_effect": the pets' projectiles, the skills' attack effects and the energy orbs (the other
        // effects are plain placeholders).
        foreach (string name in new[] { "EarthBall", "WaterBall", "FireBall", "AirBall" })
        {
            string n = name;
            Host.RegisterBundleAsset(n, () => Projectile(n));
        }
        foreach (string kind in new[] { "th", "wt", "fr", "tr" })
        {
            string n = kind + "_skill_fx_attack01";
            Host.RegisterBundleAsset(n, () => SkillEffect(n));
        }
        foreach (string name in new[] { "spi_fx", "spi_fx_small" })
        {
            string n = name;
            Host.RegisterBundleAsset(n, () => EnergyOrb(n));
        }
    }

    // The scene: the battle camera, the NGUI root with its camera and the input masks, and the manager.
    static void Scene()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        // The UI lies apart from the battle field, so the field's colliders never meet the cubes.
        GameObject uiRoot = new GameObject("UI Root");
        UIRoot root = uiRoot.AddComponent<UIRoot>();
        uiRoot.transform.position = new Vector3(0f, -100f, 0f);
        uiRoot.transform.localScale = Vector3.one * (2f / root.manualHeight);
        GameObject hudCamera = Child(uiRoot, "Camera");
        hudCamera.tag = "HUDCamera";
        hudCamera.AddComponent<Camera>().orthographicSize = 1f;
        hudCamera.AddComponent<UICamera>();
        Child(uiRoot, "EventMask").tag = "EventMask";
        Child(uiRoot, "FerverMask").tag = "FerverMask";

        // The manager is not a root: the pools it adds to its object keep only roots over a scene load, and the manager
        // and its UnitManager go with the battle scene (ClickBattleManager.OnDestroy).
        GameObject manager = Child(new GameObject("Battle"), "ClickBattleManager");
        manager.tag = "ClickBattleManager";
        ClickBattleManager battle = manager.AddComponent<ClickBattleManager>();
        battle._UIRoot = root;
        battle._useItemEffects = new List<GameObject>();
        List<Sprite> digits = new List<Sprite>();
        for (int i = 0; i < 10; i++)
        {
            digits.Add(new Sprite());
        }
        Set(battle, "_numberSprites", digits);

        // Its sounds, as MainScene's: the music from the bundle (the first plays at once), the effects from Resources.
        ABLoadAudio music = new GameObject("Music").AddComponent<ABLoadAudio>();
        music.CategoryName = "Music";
        music.clipName = new List<string> { "Music_Battle", "Music_fever", "Win", "Lose" };
        LoadAudio sound = new GameObject("Sound").AddComponent<LoadAudio>();
        sound.CategoryName = "Sound";
        sound.MusicPath = SoundPath;
        sound.clipName = new List<string>(Sounds);
        sound.autoPlay = false;
        sound._loop = false;
    }

    // The battle screen: background, board, skill icons, auto-play and pause buttons, wall bar, result effects.
    static GameObject ClickBattleHUD()
    {
        GameObject hud = new GameObject("ClickBattleHUD");
        hud.tag = "ClickBattleUI";
        UI_Battle_Function function = hud.AddComponent<UI_Battle_Function>();
        ClickBattleUI ui = hud.AddComponent<ClickBattleUI>();
        ui._bgSprite = Child(hud, "Background").AddComponent<UI2DSprite>();

        UISlider hpBar = Child(hud, "HPBar").AddComponent<UISlider>();
        hpBar.foregroundWidget = Child(hpBar.gameObject, "Foreground").AddComponent<UISprite>();
        function.HPBar = hpBar;
        Set(function, "wallText", Label(hud, "WallValue"));
        Set(function, "RestEnemy", Label(hud, "RestEnemy"));
        Set(function, "WinEffect", Child(hud, "WinEffect"));
        Set(function, "LoseEffect", Child(hud, "LoseEffect"));

        ui.playerSkillIcons = new BattleSkillIcon[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject icon = Child(hud, "SkillIcon" + i);
            icon.AddComponent<UISprite>();
            ui.playerSkillIcons[i] = icon.AddComponent<BattleSkillIcon>();
            ui.playerSkillIcons[i]._cubeType = (eElementCubeType)i;
        }
        GameObject step = Child(hud, "AutoStep");
        ui._autoCoolDownSprite = step.AddComponent<UISprite>();
        Button(step, ui, "ClickAutoPlayByStep");
        Button(Child(hud, "Auto"), ui, "SetAutoPlay");
        ui._pauseBtn = Button(Child(hud, "Pause"), ui, "PauseClick");

        // The board, centred where ClickBattleManager.CalculateWorldPositionFromCenter expects it. Under each line a
        // bottom wall stops the first cube in the bottom slot, as a cube's own wall stops the next one above it.
        GameObject board = Child(hud, "CubeController");
        board.transform.localPosition = new Vector3(76f, -28f, 0f);
        board.tag = "CubeController";
        ui._cubeController = board.AddComponent<CubeController>();
        for (int line = 0; line < BattleSetting.BrickColumnCount; line++)
        {
            float x = (line - (BattleSetting.BrickColumnCount - 1) / 2f) * Cell;
            float y = -(BattleSetting.BrickRowCount + 1) / 2f * Cell;
            GameObject bottom = Child(board, "Line" + line);
            bottom.transform.localPosition = new Vector3(x, y, 0f);
            WallTrigger(bottom).tag = "BottomWall";
        }
        return hud;
    }

    // The battle's overlay: count down, leave menu, items, fever, treasure box and friend invite.
    static GameObject BattleHUDManager()
    {
        GameObject go = new GameObject("BattleHUDManager");
        go.tag = "BattleHUDManager";
        HUDManager hud = go.AddComponent<HUDManager>();
        hud._countDownGO = Child(go, "CountDown");

        GameObject leave = Child(go, "LeaveBattle");
        hud._leaveBattle = leave.AddComponent<UIWidget>();
        Tween<TweenScale>(leave, hud, "FinishTween");
        Button(Child(leave, "Resume"), hud, "ResumeClick");
        Button(Child(leave, "Exit"), hud, "ExitBattle");

        GameObject items = Child(go, "Items");
        hud._itemHpRecover = Item(items, 0, hud, "HPRecoverOn");
        hud._itemSteelOn = Item(items, 1, hud, "SteelWallOn");
        hud._itemCubeChangeType = Item(items, 2, hud, "ChangeCubeTypeOn");
        hud._itemComboExtend = Item(items, 3, hud, "ComboTimeExtendOn");

        FeverMode fever = Child(go, "FeverMode").AddComponent<FeverMode>();
        fever._feverGame = Child(fever.gameObject, "FeverGame");

        GameObject box = Child(go, "Treasurebox");
        Treasurebox treasure = box.AddComponent<Treasurebox>();
        Tween<TweenScale>(box, treasure, "AppearTweenDone");
        treasure._treasureGain = Award(box, "Gain");
        Button(box, treasure, "OnGainClick");
        hud._treasurebox = treasure;

        GameObject ask = Child(go, "AskFriend");
        hud._askFriend = ask.AddComponent<AskFriend>();
        Tween<TweenScale>(ask, null, null);
        hud._askFriend._friendName = Label(ask, "FriendName");
        hud._askFriend._friendLv = Label(ask, "FriendLv");
        Button(Child(ask, "Accept"), hud, "AskFriendAccept");
        Button(Child(ask, "Cancel"), hud, "AskFriendCancel");
        return go;
    }

    // The result screen: player level, exp bar and coins, the team's and the helper's exp, level-up popup, awards.
    static GameObject SettleUI()
    {
        GameObject go = new GameObject("SettleUI");
        UI_Settle_Function settle = go.AddComponent<UI_Settle_Function>();
        GameObject panel = Child(go, "Panel");
        Set(settle, "SettlePannelMoveIn", Tween<TweenPosition>(panel, null, null));
        Set(settle, "Level", Label(panel, "Level"));
        Set(settle, "RewardCoin", Label(panel, "RewardCoin"));
        Set(settle, "RewardCoinIcon", Child(panel, "RewardCoinIcon").AddComponent<UISprite>());
        Set(settle, "_playerProgressBar", ExpBar(panel, "PlayerExp", settle, "PlayerExpTweenEnd"));

        GameObject[] titles = new GameObject[4];
        UILabel[] levels = new UILabel[5];
        PlayerProgressBar[] bars = new PlayerProgressBar[4];
        UI2DSprite[] pets = new UI2DSprite[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject pet = Child(panel, "Pet" + i);
            pets[i] = pet.AddComponent<UI2DSprite>();
            titles[i] = Child(pet, "Exp");
            Label(titles[i], "Value").gameObject.AddComponent<ExpIncreasLabel>();
            levels[i] = Label(pet, "PetLevel");
            bars[i] = ExpBar(pet, "ExpBar", settle, "OnPet" + (i + 1) + "LevelIncrease");
        }
        GameObject partner = Child(panel, "Partner");
        levels[4] = Label(partner, "PetLevel");
        Set(settle, "EXPTitles", titles);
        Set(settle, "PetLevelLabels", levels);
        Set(settle, "_petsProgressBar", bars);
        Set(settle, "PetCharacter2DSprite", pets);
        Set(settle, "PetPartner2DSprite", partner.AddComponent<UI2DSprite>());
        Set(settle, "_petElementStyles", new PetElementStyle[5]);
        Set(settle, "_extraAward", Award(panel, "ExtraAward"));
        Set(settle, "_FriendAward", Award(panel, "FriendAward"));
        Set(settle, "_finger", Child(panel, "Finger"));
        Button(Child(panel, "Party"), settle, "ButtonClickLeaveBattleToParty");

        GameObject levelUp = Child(go, "LevelUp");
        PlayerLevelUpSettle popup = levelUp.AddComponent<PlayerLevelUpSettle>();
        popup._labelLevel = Label(levelUp, "NewLevel");
        popup._labelDiamondValue = Label(levelUp, "Diamond");
        Button(levelUp, settle, "HideHudLevelUp");
        Set(settle, "_playerLevelUpSettle", popup);
        return go;
    }

    // A cube: a body that falls and rests on the one below, its wall (where the next cube stops), its cross of
    // match detectors and its draggable sprite.
    static GameObject Cube(string name, eElementCubeType type)
    {
        GameObject go = new GameObject(name);
        go.tag = "ElementCube";
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().radius = 40f;
        TweenPosition tween = go.AddComponent<TweenPosition>();
        tween.enabled = false;
        ElementCube cube = go.AddComponent<ElementCube>();
        cube._cubeType = type;
        tween.onFinished.Add(new EventDelegate(cube, "DoneSwitch"));
        WallTrigger wall = WallTrigger(go);

        GameObject detect = Child(go, "DetectBoundary");
        detect.AddComponent<BoxCollider2D>().size = new Vector2(4f * Cell, 10f);
        detect.AddComponent<BoxCollider2D>().size = new Vector2(10f, 4f * Cell);
        cube._detectBoundary = detect.AddComponent<DetectBoundary>();

        GameObject sprite = Child(go, "Sprite");
        sprite.AddComponent<UISprite>().spriteName = name;
        CircleCollider2D touch = sprite.AddComponent<CircleCollider2D>();
        touch.radius = 20f;
        touch.isTrigger = true;
        sprite.AddComponent<TweenScale>().enabled = false;
        cube._sprite = sprite.AddComponent<CubeSprite>();
        cube._sprite._wallTrigger = wall;
        return go;
    }

    // Half a cell above its parent: what touches it stops a cell above the parent.
    static WallTrigger WallTrigger(GameObject parent)
    {
        GameObject go = Child(parent, "WallTrigger");
        go.transform.localPosition = new Vector3(0f, Cell / 2f, 0f);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(40f, 10f);
        box.isTrigger = true;
        WallTrigger wall = go.AddComponent<WallTrigger>();
        wall.PositioningPos = new Vector2(0f, Cell);
        return wall;
    }

    // An enemy: hit by projectiles on its body (UnitTriggerReceiver) and by skill effects on its "Enemy" child. The body
    // stands on the unit's feet (AnimUnit's bottom pivot) and fills its cell at the scale UnitManager gives it (0.5).
    static GameObject Enemy(string name)
    {
        GameObject go = new GameObject(name);
        BoxCollider2D body = go.AddComponent<BoxCollider2D>();
        body.size = new Vector2(2f, 2f);
        body.offset = new Vector2(0f, 1f);
        go.AddComponent<UnitTriggerReceiver>();
        go.AddComponent<UpdateEnemyRenderLayer>();
        GameObject hit = Child(go, "Hit");
        hit.transform.localPosition = new Vector3(0f, 1f, 0f);
        hit.tag = "Enemy";
        BoxCollider box = hit.AddComponent<BoxCollider>();
        box.size = new Vector3(2f, 2f, 2f);
        box.isTrigger = true;
        Body(go, false);
        return go;
    }

    static GameObject Pet(string name)
    {
        GameObject go = new GameObject(name);
        Body(go, true);
        return go;
    }

    static void Body(GameObject parent, bool pet)
    {
        GameObject body = Child(parent, "Body");
        body.AddComponent<SpriteRenderer>();
        body.AddComponent<Animator>();
        body.AddComponent<UnitClips>().Pet = pet;
    }

    static GameObject Projectile(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<CircleCollider2D>().radius = 0.2f;
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        go.AddComponent<ProjectileAttack>();
        return go;
    }

    // A skill's attack: it covers the target area (ClickBattleManager.IniAreaPoint) and hits the enemies in it.
    static GameObject SkillEffect(string name)
    {
        GameObject go = new GameObject(name);
        GameObject trigger = Child(go, "Trigger");
        trigger.AddComponent<Rigidbody>().isKinematic = true;
        BoxCollider box = trigger.AddComponent<BoxCollider>();
        box.size = new Vector3(4f, 4f, 20f);
        box.isTrigger = true;
        trigger.AddComponent<BattleEffectTrigger>();
        return go;
    }

    static GameObject EnergyOrb(string name)
    {
        GameObject go = new GameObject(name);
        BattleSPI_FX orb = go.AddComponent<BattleSPI_FX>();
        Tween<TweenPosition>(go, orb, "TweenEnd");
        return go;
    }

    static BattleItem Item(GameObject parent, int slot, HUDManager hud, string method)
    {
        GameObject go = Child(parent, "Item" + slot);
        BattleItem item = go.AddComponent<BattleItem>();
        item.ItemNumber = Label(go, "Number");
        Button(go, hud, method);
        return item;
    }

    // An award shown when the settle steps reach it.
    static TreasureContent Award(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        go.SetActive(false);
        TreasureContent award = go.AddComponent<TreasureContent>();
        award._labelValue = Label(go, "Value");
        return award;
    }

    // A bar whose tween ends at the settle step of the given method.
    static PlayerProgressBar ExpBar(GameObject parent, string name, MonoBehaviour target, string method)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<UIProgressBar>().value = 0f;
        Tween<TweenProgressBar>(go, target, method);
        return go.AddComponent<PlayerProgressBar>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    static UILabel Label(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<UILabel>();
    }

    static UIButton Button(GameObject go, MonoBehaviour target, string method)
    {
        UIButton button = go.AddComponent<UIButton>();
        button.onClick.Add(new EventDelegate(target, method));
        return button;
    }

    // A tween that waits to be played, calling the method when it ends.
    static T Tween<T>(GameObject go, MonoBehaviour target, string method) where T : UITweener
    {
        T tween = go.AddComponent<T>();
        tween.enabled = false;
        if (target != null)
        {
            tween.onFinished.Add(new EventDelegate(target, method));
        }
        return tween;
    }

    // A serialized field the code keeps private.
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}

/// <summary>
/// The clips of a unit's animator, played as its controller would: a trigger starts its state. An enemy's attack clip
/// raises "AttackStart:1" at once and "HitPoint" halfway, its hurt clip "End" at the end, and both go back to Idle; a
/// pet's attack clip ends in the "End" state. The clips stand still while the animator is off.
/// </summary>
public class UnitClips : MonoBehaviour
{
    const float ClipTime = 0.6f;
    static readonly string[] States = { "Hurt", "Attack", "Walk", "Idle", "Cheer" };

    public bool Pet;

    Animator animator;
    string clip;
    float time;

    void OnEnable()
    {
        animator = GetComponent<Animator>();
        clip = null;
        animator.Play("Idle");
    }

    void Update()
    {
        if (!animator.enabled)
        {
            return;
        }
        time += Time.deltaTime;
        if (clip == "Attack" && !Pet && time >= ClipTime / 2f && time - Time.deltaTime < ClipTime / 2f)
        {
            SendMessage("StringParameter", "HitPoint");
        }
        if (clip != null && time >= ClipTime)
        {
            if (clip == "Hurt")
            {
                SendMessage("StringParameter", "End");
            }
            animator.Play(Pet ? "End" : "Idle");
            clip = null;
        }
        if (clip != null)
        {
            return;
        }
        foreach (string state in States)
        {
            if (animator.GetBool(state))
            {
                animator.ResetTrigger(state);
                animator.Play(state);
                time = 0f;
                if (state == "Attack" || (state == "Hurt" && !Pet))
                {
                    clip = state;
                }
                if (state == "Attack" && !Pet)
                {
                    SendMessage("StringParameter", "AttackStart:1");
                }
                return;
            }
        }
    }
}
