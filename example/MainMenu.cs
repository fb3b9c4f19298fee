// The host's part for the main menu: MainScene and the view prefabs that UIManager loads from Prefabs/MainScene/<EnumUI>.
using System;
using System.Collections.Generic;
using com.Lorvoro.PuzzleBattle;
using UnityEngine;

public static partial class Registrations
{
    // Seconds that the menu clips play before their end event (ClipEvent).
    public const float StageOpenTime = 1.5f;
    public const float RouletteOpenTime = 1.5f;
    public const float PetMergeTime = 1.5f;
    public const float CompostTime = 1f;

    // UIManager sits on the NGUI root, which its views open under.
    static void BuildMainScene()
    {
        MainCamera();
        GameObject ui = new GameObject("UI Root");
        ui.AddComponent<UIRoot>();
        ui.AddComponent<UIManager>();
        new GameObject("LorvoroIAPManager").AddComponent<LorvoroIAPManager>();
        ABLoadAudio music = new GameObject("Music").AddComponent<ABLoadAudio>();
        music.CategoryName = "Music";
        music.clipName = new List<string> { "music_main" };
    }

    // Each view: its root script, and the children and fields that its code uses without a null check
    // or that its job cannot finish without (an input field, a tween or clip that ends a step).
    static void RegisterMainMenu()
    {
        View<ViewCashPanelHUD>(EnumUI.CashPanelHUD, v =>
        {
            v.BuffTimer = new GameObject[] { Child("Exp", v.gameObject), Child("Coin", v.gameObject), Child("Atk", v.gameObject), Child("Hp", v.gameObject) };
        });
        View<ViewPrimaryHUD>(EnumUI.PrimaryHUD, null);
        View<ViewPartyHUD>(EnumUI.PartyHUD, null);
        View<ViewAnimalInfoHUD>(EnumUI.AnimalInfoHUD, null);
        View<ViewStageMapHUD>(EnumUI.StageMapHUD, v =>
        {
            v.MapEffect = Child("MapEffect", v.gameObject);
            v.StagePoint = Child("StagePoint", v.gameObject).transform;
            v.StageOpen = v.StagePoint.gameObject.AddComponent<Animator>();
            v.StagePoint.gameObject.AddComponent<StageOpenEvent>().View = v;
            Clip(v.StagePoint.gameObject, "StageOpen", StageOpenTime);
            v.RouletteButton = Child("RouletteButton", v.gameObject).AddComponent<UIButton>();
            v.RouletteButton.gameObject.SetActive(false);
        });
        View<ViewPetLevelUpHUD>(EnumUI.PetLevelUpHUD, v =>
        {
            v.PetMerge = Child("PetMerge", v.gameObject).AddComponent<Animator>();
            v.PetMerge.gameObject.AddComponent<PetMergeEvent>().View = v;
            Clip(v.PetMerge.gameObject, "PetMerge", PetMergeTime);
            v.EffectCamera = Child("EffectCamera", v.gameObject).transform;
            v.CompostSucsess = Effect<SuccessEvent>("CompostSucsess", v.gameObject);
            v.CompostSucsessGreat = Effect<SuccessEvent>("CompostSucsessGreat", v.gameObject);
            v.CompostLevelUp = Effect<LevelUpEvent>("CompostLevelUp", v.gameObject);
        });
        View<ViewStoreHUD>(EnumUI.StoreHUD, null);
        View<ViewOptionHUD>(EnumUI.OptionHUD, v => v.input = Child("NameInput", v.gameObject).AddComponent<UIInput>());
        View<ViewFriendHUD>(EnumUI.FriendHUD, null);
        View<ViewRewardHUD>(EnumUI.RewardHUD, null);
        View<ViewCollectBookHUD>(EnumUI.CollectBookHUD, v =>
        {
            v.ReceiveButton = Child("ReceiveButton", v.gameObject).AddComponent<UIButton>();
            v.tsComplete = Child("Complete", v.gameObject).AddComponent<TweenScale>();
            v.tsComplete.enabled = false;
        });
        View<ViewDrawCardHUD>(EnumUI.DrawCardHUD, v => v.DrawCardLWF = Child("DrawCardLWF", v.gameObject).AddComponent<DrawCardLWF>());
        View<ViewItemHUD>(EnumUI.ItemHUD, null);
        View<ViewStoreListHUD>(EnumUI.StoreListHUD, null);
        View<ViewItemStoreHUD>(EnumUI.ItemStoreHUD, null);
        View<ViewMenuHUD>(EnumUI.MenuHUD, null);
        View<ViewPostHUD>(EnumUI.PostHUD, null);
        View<ViewPontaInfoHUD>(EnumUI.PontaInfoHUD, null);
        View<ViewPontaLoginHUD>(EnumUI.PontaLoginHUD, v => v._UiInput = Child("PontaInput", v.gameObject).AddComponent<UIInput>());
        View<ViewPontaSelectUIHUD>(EnumUI.PontaSelectUI, v =>
        {
            v.MinPontaPointText = Child("MinPontaPoint", v.gameObject).AddComponent<UILabel>();
            v.MaxPontaPointText = Child("MaxPontaPoint", v.gameObject).AddComponent<UILabel>();
        });
        View<ViewPontaRouletteHUD>(EnumUI.PontaRouletteHUD, PontaRoulette);
        View<ViewRouletteOpenHUD>(EnumUI.RouletteOpenHUD, v =>
        {
            v.Anim = Child("Anim", v.gameObject);
            v.Anim.SetActive(false);
            v.Anim.AddComponent<RouletteOpenEvent>().View = v;
            Clip(v.Anim, null, RouletteOpenTime);
        });
    }

    // The wheel: its labels, zones, eight prize slots (icon and two labels each) and a position for each
    // slot; the ticket items are the roulette's normal and special tickets (Item_C 31 and 32).
    static void PontaRoulette(ViewPontaRouletteHUD v)
    {
        GameObject go = v.gameObject;
        v.MinPontaPointText = Child("MinPontaPoint", go).AddComponent<UILabel>();
        v.MaxPontaPointText = Child("MaxPontaPoint", go).AddComponent<UILabel>();
        v.RouletteRoot = Child("Roulette", go);
        v.RouletteRoot.AddComponent<Animator>();
        v._LuckyTimeRoot = Child("LuckyTime", go);
        v.StartRunRoot = Child("StartRun", go).AddComponent<RouletteStartButtonZone>();
        v.StartRunRoot._luckyTimeRoot = v._LuckyTimeRoot;
        RouletteResultZone result = v.ResultRoot = Child("Result", go).AddComponent<RouletteResultZone>();
        result._specailPontaResultRoot = Child("PontaResult", result.gameObject);
        result._specailPontaResultLabel = Child("PontaResultLabel", result._specailPontaResultRoot).AddComponent<UILabel>();
        result._normalResultRoot = Child("ItemResult", result.gameObject);
        result._normalItemResultLabel = Child("ItemResultLabel", result._normalResultRoot).AddComponent<UILabel>();
        result._normalItemorPetSprite = Child("ItemResultSprite", result._normalResultRoot).AddComponent<UI2DSprite>();
        result._buttonAgain = Child("Again", result.gameObject).AddComponent<UIButton>();
        result._buttonEnd = Child("End", result.gameObject).AddComponent<UIButton>();
        v._pontaRouletteHintBox = Child("HintBox", go).AddComponent<PontaRouletteHintBox>();
        v._pontaRouletteHintBox.NormalRoot = Child("Normal", v._pontaRouletteHintBox.gameObject);
        v._pontaRouletteHintBox.SpecialRoot = Child("Special", v._pontaRouletteHintBox.gameObject);
        v._prizeItems = new RouletteItem[8];
        for (int i = 0; i < 8; i++)
        {
            RouletteItem item = v._prizeItems[i] = Child("Prize" + (i + 1), v.RouletteRoot).AddComponent<RouletteItem>();
            item._prizeIcon = Child("Icon", item.gameObject).AddComponent<UI2DSprite>();
            item._prizeLabel = Child("Label", item.gameObject).AddComponent<UILabel>();
            item._prizeLabelP = Child("LabelP", item.gameObject).AddComponent<UILabel>();
        }
        v.PontaIconPosition = new Vector2[8];
        v.PontaLabelPosition = new Vector2[8];
        v.ItemIconPosition = new Vector2[8];
        v.ItemLabelPosition = new Vector2[8];
        v.spPontaIconPosition = new Vector2[8];
        v.spPontaLabelPosition = new Vector2[8];
        v.NormalTicketID = 31;
        v.SpecailTicketID = 32;
    }

    // An effect of the level-up screen, hidden until ActiveCompost shows a copy; the copy's clip then ends (T gets OnFinish).
    static GameObject Effect<T>(string name, GameObject parent) where T : MonoBehaviour
    {
        GameObject go = Child(name, parent);
        go.AddComponent<T>();
        Clip(go, null, CompostTime);
        go.SetActive(false);
        return go;
    }

    static void View<T>(EnumUI ui, Action<T> setup) where T : ViewBase
    {
        Prefab<T>("Prefabs/MainScene/" + ui, setup);
    }

    static void Clip(GameObject go, string trigger, float length)
    {
        ClipEvent clip = go.AddComponent<ClipEvent>();
        clip.Trigger = trigger;
        clip.Length = length;
    }
}

/// <summary>
/// What an animation clip does here: it starts when its Animator trigger is set (or, with no trigger,
/// when its object is enabled), plays for Length seconds, and its last event sends Message to the object.
/// </summary>
public class ClipEvent : MonoBehaviour
{
    public string Trigger;
    public float Length = 1f;
    public string Message = "OnFinish";

    void OnEnable()
    {
        if (string.IsNullOrEmpty(Trigger))
        {
            Invoke("End", Length);
        }
    }

    void Update()
    {
        Animator animator = GetComponent<Animator>();
        if (!string.IsNullOrEmpty(Trigger) && animator.GetBool(Trigger))
        {
            animator.ResetTrigger(Trigger);
            Invoke("End", Length);
        }
    }

    void End()
    {
        SendMessage(Message);
    }
}
