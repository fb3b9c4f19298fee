/*
 * Gathers option sets, result codes and callback shapes used across the program: store, dialog,
 * date picker and gallery options, Play Games quest and real-time room codes, network events, UI
 * screen ids, EZData binding delegates, tween directions, JSON value kinds, SevenZip coder
 * interfaces and LitJson import and export delegates. None of it holds logic, so the numbers are
 * the rules to keep: in an enum without explicit values, inserting a member shifts the value of
 * every later member, which changes what stored or cast ints mean.
 */
using System;
using SevenZip;

public enum IOSDialogResult
{
    YES,
    NO,
    RATED,
    REMIND,
    DECLINED
}

public enum IOSDateTimePickerMode
{
    /// <summary>
    /// Time starts at 1, so Date is 2, DateAndTime is 3 and CountdownTimer is 4, and a default
    /// value of 0 names no member.
    /// </summary>
    Time = 1,
    Date,
    DateAndTime,
    CountdownTimer
}

public enum IOSTransactionErrorCode
{
    SKErrorUnknown,
    SKErrorClientInvalid,
    SKErrorPaymentCancelled,
    SKErrorPaymentInvalid,
    SKErrorPaymentNotAllowed,
    SKErrorStoreProductNotAvailable
}

public enum IOSGalleryLoadImageFormat
{
    PNG, // PNG is lossless
    JPEG
}

public enum InAppPurchaseState
{
    Purchased = 0,
    Failed = 1,
    Deferred = 2,
    Restored = 3,
}

public enum GoogleGender
{
    Unknown = 0,
    Male = 1,
    Female = 2
}

#region QuestMaster

public enum GP_QuestState
{
    /// <summary>
    /// Quest states start at 1, so an unset GP_QuestState is 0 and matches no state.
    /// </summary>
    STATE_UPCOMING = 1,
    STATE_OPEN = 2,
    STATE_ACCEPTED = 3,
    STATE_COMPLETED = 4,
    STATE_EXPIRED = 5,
    STATE_FAILED = 6
}

public enum GP_GamesActivityResultCodes
{
    /// <summary>
    /// RESULT_OK is -1 and RESULT_CANCELED is 0, so a default value reads as canceled, not as
    /// success.
    /// </summary>
    RESULT_OK = -1,
    RESULT_CANCELED = 0,
    RESULT_FIRST_USER = 1,
    /// <summary>
    /// Error results run from 10001 to 10008, well apart from the 1 of RESULT_FIRST_USER.
    /// </summary>
    RESULT_RECONNECT_REQUIRED = 10001,
    RESULT_SIGN_IN_FAILED = 10002,
    RESULT_LICENSE_FAILED = 10003,
    RESULT_APP_MISCONFIGURED = 10004,
    RESULT_LEFT_ROOM = 10005,
    RESULT_NETWORK_FAILURE = 10006,
    RESULT_SEND_REQUEST_FAILED = 10007,
    RESULT_INVALID_ROOM = 10008
}

public enum GP_QuestSortOrder
{
    SORT_ORDER_RECENTLY_UPDATED_FIRST = 0,
    SORT_ORDER_ENDING_SOON_FIRST = 1
}

#endregion

#region Real-time Multiplayer

public enum GP_RTM_RoomStatus
{
    /// <summary>
    /// -1 sits below the statuses, which count up from 0.
    /// </summary>
    ROOM_VARIANT_DEFAULT = -1,
    ROOM_STATUS_INVITING = 0,
    ROOM_STATUS_AUTO_MATCHING = 1,
    ROOM_STATUS_CONNECTING = 2,
    ROOM_STATUS_ACTIVE = 3
}

public enum GP_RTM_ParticipantStatus
{
    STATUS_NOT_INVITED_YET = 0,
    STATUS_INVITED = 1,
    STATUS_JOINED = 2,
    STATUS_DECLINED = 3,
    STATUS_LEFT = 4,
    STATUS_FINISHED = 5,
    STATUS_UNRESPONSIVE = 6
}

public enum GP_RTM_MessageType
{
    /// <summary>
    /// GP_RTM_MessageType and GP_RTM_PackageType both number reliable as 0 and unreliable as 1, so
    /// casting through int maps one onto the other.
    /// </summary>
    Reliable = 0,
    Unreliable = 1
}

public enum GP_RTM_PackageType
{
    RELIABLE = 0,
    UNRELIABLE = 1
}

#endregion

public enum GameCenterDataSendType
{
    /// <summary>
    /// Implicit numbering gives RELIABLE 0 and UNRELIABLE 1, the same as the two enums above.
    /// </summary>
    RELIABLE,
    UNRELIABLE
}

public enum NetEventType
{
    None,
    Accept,
    Connecting,
    Connected,
    Disconnect,
    ShutDown
}

public enum InstagramPostResult
{
    RESULT_OK = 0,
    NO_APPLICATION_INSTALLED = 1,
    USER_CANCELLED = 2,
    SYSTEM_VERSION_ERROR = 3,
    INTERNAL_EXCEPTION = 4
}

public enum GooglePurchaseState
{
    PURCHASED = 0,
    CANCELED = 1,
    REFUNDED = 2
}

namespace InventoryContexts
{
    public enum Slot
    {
        Shoulders,
        Bracers,
        Boots
    }
}

namespace EZData
{
    public delegate void SelectionChangeDelegate();
    public delegate void NotifyPropertyChanged();
    public delegate void ItemInsertDelegate(int position, Context insertedItem);
    public delegate void ItemRemoveDelegate(int position);
    public delegate void ItemsReorderDelegate(int oldPosition, int newPosition);
    public delegate void ItemsClearDelegate();
    public delegate void VariableContextChangeDelegate();
    public delegate void Command();

    public interface IBinding
    {
        void OnContextChange();
        System.Collections.Generic.IList<string> ReferencedPaths { get; }
    }
}

namespace AnimationOrTween
{
    public enum Direction
    {
        /// <summary>
        /// The values are -1, 0 and 1, so the int of a direction is its sign.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay,
        IgnoreDisabledState,
    }

    public enum DisableCondition
    {
        /// <summary>
        /// DisableAfterReverse is -1 and DisableAfterForward is 1, the same numbers as
        /// Direction.Reverse and Direction.Forward.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}

namespace Boomlagoon.JSON
{
    public enum JSONValueType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null
    }
}

public enum SkillEffectType : byte
{
    Damage,
    Root,
    Slow,
    KnockBack,
    DEFENSE,
    SPEED,

    /// <summary>
    /// DEFENSE and SPEED take 4 and 5. The numbers from 6 to 26 have no names.
    /// </summary>
    DamageAllPercent = 27,
    Threat = 254,
    /// <summary>
    /// 255 is the top of the byte range, so None lies above every other effect, with Threat just
    /// below it.
    /// </summary>
    None = 255
}

public enum ReadDataState
{
    Unload = 0,
    Loading = 1,
    ReadError = 2,
    HaveLoad = 3
}

namespace com.Lorvoro
{
    /// <summary>
    /// The numbers differ from PetItemSortMode: ByRare is 0 here but 2 there, so the two must not
    /// be cast into each other.
    /// </summary>
    public enum PetSortTpye
    {
        ByRare = 0,
        ByAtk = 1,
        ByLevel = 2,
        ByTime = 3
    }
}

namespace com.Lorvoro.PuzzleBattle
{
    public enum RewardType
    {
        diamond,
        coin,
        pet,
        item
    }
    public enum WebviewEnum
    {
        Announcement,
        EconomicLaw,
        SpecificBusinessAndAttracting,
        TermsofService,
        PrivacyPolicy,
        GachaInfo
    }
    /// <summary>
    /// Internal, so only this assembly can name these states.
    /// </summary>
    internal enum ERROR_STATE
    {
        FIRST_PATCH_AB,
        FIRST_PATCH_FILE,
        DOWNLOAD_ASSETBUNDLE
    }
}

namespace SevenZip.CommandLineParser
{
    public enum SwitchType
    {
        Simple,
        PostMinus,
        LimitedPostString,
        UnLimitedPostString,
        PostChar
    }
}

namespace SevenZip
{
    /// <summary>
    /// This interface is used to set compression/decompression properties.
    /// </summary>
    public interface ISetCoderProperties
    {
        void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
    }

    /// <summary>
    /// This interface is used to write coder properties to archive.
    /// </summary>
    public interface IWriteCoderProperties
    {
        void WriteCoderProperties(System.IO.Stream outStream);
    }

    /// <summary>
    /// This interface is used to set decoder properties.
    /// </summary>
    public interface ISetDecoderProperties
    {
        void SetDecoderProperties(byte[] properties);
    }

    public interface ICodeProgress
    {
        /// <summary>
        /// Sizes are long, so totals past the int range still fit.
        /// </summary>
        void SetProgress(long inSize, long outSize);
    }
}

// Namespaces that using lines name and that hold nothing used
namespace com.Lorvoro.Ponta.GNP { }
namespace com.Lorvoro.PuzzleBattle.Network { }
namespace thinkingLIB { }
namespace Lorvoro { }
namespace NGUIToMVVM { }

namespace StayingAliveContexts
{
    public enum GameState
    {
        MainMenu,
        Settings,
        Game,
        Paused,
        GameOver,
    }
}

namespace com.Lorvoro.PuzzleBattle
{
    public enum EnumUI
    {
        /// <summary>
        /// None is -1, so CashPanelHUD is 0, PrimaryHUD is 1, PartyHUD is 2 and so on down the
        /// list; the comment lines between entries give no numbers.
        /// </summary>
        None = -1
        //常駐
        , CashPanelHUD
        //メインメニュー
        , PrimaryHUD, PartyHUD, AnimalInfoHUD, StageMapHUD
        //バトル
        , ClickBattleHUD, BattleHUDManager
        //ペットレベルアップ
        , PetLevelUpHUD
        //ショップ
        , StoreHUD
        //オプション
        , OptionHUD
        //フレンド
        , FriendHUD
        //報酬 Event
        , RewardHUD
        //図鑑
        , CollectBookHUD
        //ガチャ
        , DrawCardHUD
        // Item使用
        , ItemHUD
         //招待フレンド
        , SelectFriendHUD
         //downloadとhowtoplay
        , StoreListHUD
          //つちの石購入
        , ItemStoreHUD
          //ログインX日目
        ,DailyHUD
          //webview
        ,WebviewHUD
        ,MenuHUD
        ,PostHUD
        , PontaInfoHUD
        , PontaLoginHUD
        , PontaSelectUI
        , PontaRouletteHUD
        , RouletteOpenHUD
    }
    enum ExcludeUI
    {
        /// <summary>
        /// Also 0, the same as EnumUI.CashPanelHUD, so the two compare equal as ints.
        /// </summary>
        CashPanelHUD
    }
}
namespace UnionAssets.FLE
{
    public delegate void EventHandlerFunction();
    public delegate void DataEventHandlerFunction(CEvent e);

}

namespace LitJson
{
    public delegate IJsonWrapper WrapperFactory();

    /// <summary>
    /// The typed generic delegate is public; the object-based one with the same name is internal,
    /// so callers outside the assembly see only the typed form.
    /// </summary>
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    internal delegate void ExporterFunc(object obj, JsonWriter writer);

    /// <summary>
    /// The importers split the same way: the typed importer is public and the object importer is
    /// internal.
    /// </summary>
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
    internal delegate object ImporterFunc(object input);

    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }

    internal struct PropertyMetadata
    {
        public System.Reflection.MemberInfo Info;
        public bool IsField;
        public System.Type Type;
    }
}
