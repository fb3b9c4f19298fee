/*
 * Loads every game data table listed in EnumDataTables and serves lookups from them through one
 * lazily created instance. For each table kind, the file name from its EnumClassValue is fetched
 * as JSON text by LoadText. LoadIntoTable then parses it into the matching dictionary, keyed by a
 * named field or grouped by a custom parser. LoadTable does all tables in one call, while
 * ILoadTable spreads them over a coroutine and sets LoadComplete at the end. The static getters
 * read the dictionaries through Instance, so they see data only after a load has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataTableManager : DataTableManagerBasic
{
    /// <summary>
    /// Created on the first Instance access; the private constructor keeps every caller on this one
    /// object.
    /// </summary>
    private static DataTableManager _instance;
    /// <summary>
    /// Set only by ILoadTable after its last table; LoadTable leaves it unchanged.
    /// </summary>
    public bool LoadComplete;
    public Dictionary<ushort, NPCData> _npcDatas = new Dictionary<ushort, NPCData>();
    public Dictionary<ushort, StagePoint> _stageDatas = new Dictionary<ushort, StagePoint>();
    /// <summary>
    /// Maps a stage ID to that stage's waves in ascending wave number, built by ProcessWaveData.
    /// </summary>
    public Dictionary<ushort, List<WaveInfo>> _waveDatas = new Dictionary<ushort, List<WaveInfo>>();
    public Dictionary<ushort, Skill> _skillDatas = new Dictionary<ushort, Skill>();
    public Dictionary<ushort, PetData> _petDatas = new Dictionary<ushort, PetData>();
    public Dictionary<ushort, TowerData> _towerDatas = new Dictionary<ushort, TowerData>();
    public Dictionary<ushort, LVData> _lvDatas = new Dictionary<ushort, LVData>();
    /// <summary>
    /// Grouped table: one award ID maps to all of its rows.
    /// </summary>
    public Dictionary<ushort, List<AwardData>> _awardDatas = new Dictionary<ushort, List<AwardData>>();
    public Dictionary<ushort, FormulaData> _formulaDatas = new Dictionary<ushort, FormulaData>();
    public Dictionary<ushort, StringData> _stringDatas = new Dictionary<ushort, StringData>();
    public Dictionary<ushort, PetRareData> _petRareDatas = new Dictionary<ushort, PetRareData>();
    public Dictionary<ushort, CollectBookData> _collectBookData = new Dictionary<ushort, CollectBookData>();
    public Dictionary<ushort, StoreData> _storeData = new Dictionary<ushort, StoreData>();
    public Dictionary<ushort, DrawCardData> _drawCardData = new Dictionary<ushort, DrawCardData>();
    public Dictionary<ushort, ItemData> _itemDatas = new Dictionary<ushort, ItemData>();
    public Dictionary<ushort, LoginRewardData> _loginRewardDatas = new Dictionary<ushort, LoginRewardData>();
    public Dictionary<ushort, InAppPurchaseData> _inAppPurchaseDatas = new Dictionary<ushort, InAppPurchaseData>();
    public Dictionary<ushort, PontaRouletteData> _pontaRouletteDatas = new Dictionary<ushort, PontaRouletteData>();
    public Dictionary<ushort, PontaRouletteSetupData> _pontaRouletteSetupData = new Dictionary<ushort, PontaRouletteSetupData>();

    private DataTableManager()
    {
        // One read state slot per table kind, indexed by the enum's integer value through
        // SetFileState and LoadTableError.
        this.DataState = new ReadDataState[Enum.GetValues(typeof(EnumDataTables)).Length];
    }

    public static DataTableManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DataTableManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Clearing the static reference makes the next Instance access build a new manager.
    /// </summary>
    ~DataTableManager()
    {
        _instance = null;
    }

    public void LoadTable()
    {
        // A table whose file is missing or empty is skipped, and its dictionary is left as it was.
        foreach (EnumDataTables table in Enum.GetValues(typeof(EnumDataTables)))
        {
            EnumClassValue tableValue = CommonFunction.RetrieveEnum<EnumClassValue>(table);
            string fileContent = DataTableManager.LoadText(tableValue.FileName);
            if (!string.IsNullOrEmpty(fileContent))
            {
                this.LoadIntoTable(table, fileContent);
            }
        }
    }

    /// <summary>
    /// Yielding after each file read gives the caller one step per table, so a long load can be
    /// spread over frames.
    /// </summary>
    public IEnumerator ILoadTable()
    {
        foreach (EnumDataTables table in Enum.GetValues(typeof(EnumDataTables)))
        {
            EnumClassValue tableValue = CommonFunction.RetrieveEnum<EnumClassValue>(table);
            string fileContent = DataTableManager.LoadText(tableValue.FileName);
            yield return fileContent;
            if (!string.IsNullOrEmpty(fileContent))
            {
                this.LoadIntoTable(table, fileContent);
            }
        }
        this.LoadComplete = true;
    }

    public static string LoadText(string resourceName)
    {
        string rvals = string.Empty;
        // Reads from the "json" bundle. A missing asset, or one that is not a TextAsset, gives an
        // empty string, which both load loops skip.
        TextAsset temp = AssetBundleManager.Instance.GetAssetBundleMainAsset("json", resourceName, typeof(TextAsset)) as TextAsset;
        if (temp != null)
        {
            rvals = temp.text;
        }
        return rvals;
    }

    public void LoadTableError(EnumDataTables tableKind)
    {
        // Both wrappers pass the table kind to the base class as its integer index.
        base.LoadTableError((int)tableKind);
    }

    public void SetFileState(EnumDataTables tableKind, ReadDataState state)
    {
        base.SetFileState((int)tableKind, state);
    }

    public void LoadIntoTable(EnumDataTables tableKind, string content)
    {
        // Most kinds go to LoadData with the field to key by, while NPC and StagePoint use the
        // overload without a field name. Stage enemies, battle settings and strings have their own
        // parsers. A kind without a case is ignored.
        switch (tableKind)
        {
            case EnumDataTables.NPC:
                {
                    LoadData<ushort, NPCData>(ref this._npcDatas, content);
                    return;
                }
            case EnumDataTables.StagePoint:
                {
                    LoadData<ushort, StagePoint>(ref this._stageDatas, content);
                    return;
                }
            case EnumDataTables.StageEnemy:
                {
                    this.ProcessWaveData(content);
                    return;
                }
            case EnumDataTables.Skill:
                {
                    LoadData<ushort, Skill>(ref this._skillDatas, "ID", content);
                    return;
                }
            case EnumDataTables.Pet:
                {
                    LoadData<ushort, PetData>(ref this._petDatas, "ID", content);
                    return;
                }
            case EnumDataTables.Award:
                {
                    LoadGroupData<ushort, AwardData>(ref this._awardDatas, "ID", content);
                    return;
                }
            case EnumDataTables.Tower:
                {
                    LoadData<ushort, TowerData>(ref this._towerDatas, "ID", content);
                    return;
                }
            case EnumDataTables.LV:
                {
                    // Keyed by the lv field, so GetLVData takes a level number rather than a row
                    // ID.
                    LoadData<ushort, LVData>(ref _lvDatas, "lv", content);
                    return;
                }
            case EnumDataTables.BattleSetting:
                {
                    ProcessBattleSettingData(content);
                    return;
                }
            case EnumDataTables.FormulaData:
                {
                    DataTableManager.LoadData<ushort, FormulaData>(ref this._formulaDatas, "ID", content);
                    return;
                }
            case EnumDataTables.StringData:
                {
                    this.ProcessStringData(content);
                    return;
                }
            case EnumDataTables.PetRareData:
                {
                    // Keyed by the rarity value, which is what GetPetRareData takes.
                    DataTableManager.LoadData<ushort, PetRareData>(ref this._petRareDatas, "PetRare", content);
                    return;
                }
            case EnumDataTables.CollectBookData:
                {
                    DataTableManager.LoadData<ushort, CollectBookData>(ref _collectBookData, "collection_book_id", content);
                    return;
                }
            case EnumDataTables.StoreData:
                {
                    DataTableManager.LoadData<ushort, StoreData>(ref _storeData, "commodity_id", content);
                    return;
                }
            case EnumDataTables.DrawCardData:
                {
                    DataTableManager.LoadData<ushort, DrawCardData>(ref _drawCardData, "draw_card_id", content);
                    return;
                }
            case EnumDataTables.ItemData:
                {
                    DataTableManager.LoadData<ushort, ItemData>(ref _itemDatas, "ID", content);
                    return;
                }
            case EnumDataTables.LoginRewardData:
                {
                    DataTableManager.LoadData<ushort, LoginRewardData>(ref _loginRewardDatas, "ID", content);
                    return;
                }
            case EnumDataTables.InAppPurchaseData:
                {
                    DataTableManager.LoadData<ushort, InAppPurchaseData>(ref _inAppPurchaseDatas, "ID", content);
                    return;
                }
            case EnumDataTables.PontaRouletteData:
                {
                    DataTableManager.LoadData<ushort, PontaRouletteData>(ref _pontaRouletteDatas, "ID", content);
                    return;
                }
            case EnumDataTables.PontaRouletteSetupData:
                {
                    DataTableManager.LoadData<ushort, PontaRouletteSetupData>(ref _pontaRouletteSetupData, "ID", content);
                    return;
                }
        }
    }

    /// <summary>
    /// Groups enemy rows by stage (Point) and then by wave number in a SortedList, so waves come
    /// out in ascending order whatever the row order. E.g. rows (stage 3, wave 2), (3, 1), (3, 1)
    /// give stage 3 the list [wave 1 with two enemies, wave 2 with one].
    /// </summary>
    private void ProcessWaveData(string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            return;
        }
        object Temp = new List<StageEnemyData>();
        if (string.IsNullOrEmpty(content))
        {
            return;
        }
        // DeserializeObject fills Temp through ref; a result that is not a List<StageEnemyData>
        // ends processing here.
        DataUtility.DeserializeObject<StageEnemyData>(content, ref Temp);
        List<StageEnemyData> data = Temp as List<StageEnemyData>;
        if (data == null)
        {
            return;
        }
        Dictionary<ushort, SortedList<byte, List<StageEnemyData>>> tempWaveData = new Dictionary<ushort, SortedList<byte, List<StageEnemyData>>>();
        SortedList<byte, List<StageEnemyData>> sortTemp = null;
        List<StageEnemyData> ContentList = null;
        foreach (StageEnemyData TempData in data)
        {
            // The first row seen for a stage or wave creates its container; later rows for the
            // same stage and wave reuse it.
            if (!tempWaveData.TryGetValue(TempData.Point, out sortTemp))
            {
                sortTemp = new SortedList<byte, List<StageEnemyData>>();
                tempWaveData.Add(TempData.Point, sortTemp);
            }
            if (!sortTemp.TryGetValue(TempData.Wave, out ContentList))
            {
                ContentList = new List<StageEnemyData>();
                sortTemp.Add(TempData.Wave, ContentList);
            }
            ContentList.Add(TempData);
        }
        List<WaveInfo> WaveTemp = null;
        foreach (KeyValuePair<ushort, SortedList<byte, List<StageEnemyData>>> Content in tempWaveData)
        {
            if (Content.Value.Count > 0)
            {
                // A stage already in _waveDatas keeps its existing waves, so loading the table
                // again does not duplicate them.
                if (!_waveDatas.ContainsKey(Content.Key))
                {
                    WaveTemp = new List<WaveInfo>();
                    _waveDatas.Add(Content.Key, WaveTemp);
                    foreach (List<StageEnemyData> waveEnemies in Content.Value.Values)
                    {
                        // A wave with no enemies produces no WaveInfo.
                        if (waveEnemies.Count > 0)
                        {
                            WaveTemp.Add(new WaveInfo(waveEnemies));
                        }
                    }
                }
            }
        }
    }

    private void ProcessBattleSettingData(string content)
    {
        object Temp = new List<BattleSettingData>();
        // An empty string logs an error and leaves the current battle settings in place.
        if(string.IsNullOrEmpty(content))
        {
            Debug.LogError(" json String is empty");
            return;
        }
        DataUtility.DeserializeObject<BattleSettingData>(content, ref Temp);
        List<BattleSettingData> data = Temp as List<BattleSettingData>;
        // Only the first row is applied to BattleSetting; further rows are ignored.
        if (data.Count > 0)
        {
            BattleSetting.SetBattleSettingData(data[0]);
        }
    }

    private void ProcessStringData(string content)
    {
        // Null entries are skipped, and a repeated NO keeps the first entry seen.
        List<StringData> infos = StringData.DeserializeStringDatas(content);
        foreach (StringData info in infos)
        {
            if (info == null)
            {
                continue;
            }
            if(!_stringDatas.ContainsKey(info.NO))
            _stringDatas.Add(info.NO, info);
        }
    }

    public static List<WaveInfo> GetStageWaves(ushort StageID)
    {
        // Each single-table getter hands its dictionary and key to the base GetData.
        return DataTableManagerBasic.GetData<ushort, List<WaveInfo>>(Instance._waveDatas, StageID);
    }

    public static NPCData GetNPCData(ushort NPCID)
    {
        return DataTableManagerBasic.GetData<ushort, NPCData>(Instance._npcDatas, NPCID);
    }

    public static StagePoint GetStageData(ushort stageID)
    {
        return DataTableManagerBasic.GetData<ushort, StagePoint>(Instance._stageDatas, stageID);
    }

    public static PetData GetPetData(ushort id)
    {
        return DataTableManagerBasic.GetData<ushort, PetData>(Instance._petDatas, id);
    }

    public static Skill GetSkillData(ushort id)
    {
        return DataTableManagerBasic.GetData<ushort, Skill>(Instance._skillDatas, id);
    }

    public static TowerData GetTowerData(ushort id)
    {
        return DataTableManagerBasic.GetData<ushort, TowerData>(Instance._towerDatas, id);
    }

    public static LVData GetLVData(ushort Level)
    {
        return DataTableManagerBasic.GetData<ushort, LVData>(Instance._lvDatas, Level);
    }

    public static float GetFormulaValue(ushort id, int LV)
    {
        // Evaluates the row through the Formula extension, with the int level converted to float.
        FormulaData data = DataTableManagerBasic.GetData<ushort, FormulaData>(Instance._formulaDatas, id);
        return data.CalculateValue(LV);
    }

    public static string GetString(ushort id)
    {
        StringData temp = DataTableManagerBasic.GetData<ushort, StringData>(Instance._stringDatas, id);
        // Uses the text for the current language index only when that index lies within the
        // entry's array, otherwise returns empty. A literal backslash-n pair in the data becomes a
        // real line break.
        if (HelpTools.ArrayBoundCheck(temp.stringValuses, LocalGameSetting.LanguageSettingIndex))
        {
            return temp.stringValuses[LocalGameSetting.LanguageSettingIndex].Replace(@"\n", "\n");
        }
        return string.Empty;
    }

    public static PetRareData GetPetRareData(ushort PetRare)
    {
        return DataTableManagerBasic.GetData<ushort, PetRareData>(Instance._petRareDatas, PetRare);
    }

    public static CollectBookData GetCollectBookData(ushort PageID)
    {
        return DataTableManagerBasic.GetData<ushort, CollectBookData>(Instance._collectBookData, PageID);
    }

    public static StoreData GetStoreData(ushort StoreID)
    {
        return DataTableManagerBasic.GetData<ushort, StoreData>(Instance._storeData, StoreID);
    }

    public static DrawCardData GetDrawCardData(ushort DrawCardID)
    {
        return DataTableManagerBasic.GetData<ushort, DrawCardData>(Instance._drawCardData, DrawCardID);
    }
    public static ItemData GetItemData(ushort ItemID)
    {
        return DataTableManagerBasic.GetData<ushort, ItemData>(Instance._itemDatas, ItemID);
    }
    public static List<AwardData> GetAwardData(ushort id)
    {
        return DataTableManagerBasic.GetData<ushort, List<AwardData>>(Instance._awardDatas, id);
    }
    public static LoginRewardData GetLoginRewardData(ushort id)
    {
        return DataTableManagerBasic.GetData<ushort, LoginRewardData>(Instance._loginRewardDatas, id);
    }
    public static InAppPurchaseData GetInAppPurchaseData(ushort id)
    {
        return DataTableManagerBasic.GetData<ushort, InAppPurchaseData>(Instance._inAppPurchaseDatas, id);
    }
    public static PontaRouletteData[] GetPontaRouletteData(ushort mainTaype, ushort subType)
    {
        // The result always has eight slots. It holds the first eight rows matching both type
        // codes in dictionary enumeration order; later matches are dropped and unfilled slots stay
        // null.
        PontaRouletteData[] datas = new PontaRouletteData[8];
        int index = 0;
        foreach (KeyValuePair<ushort,PontaRouletteData> content in DataTableManager.Instance._pontaRouletteDatas)
        {
            if (content.Value.RouletteType == mainTaype && content.Value.RouletteType2 == subType)
            {
                if (index < 8)
                {
                    datas[index] = content.Value;
                    index++;
                }
            }
        }
        return datas;
    }
    public static PontaRouletteData GetPontaRouletteDataFromID(ushort id)
    {
        return DataTableManagerBasic.GetData<ushort, PontaRouletteData>(Instance._pontaRouletteDatas, id);
    }
    public static ushort GetPonitFromPontaRouletteSetupData(ushort mainTaype, ushort subType)
    {
        // Returns the CompletePoint of the first setup row matching both type codes, or 0 when
        // none matches.
        foreach (KeyValuePair<ushort, PontaRouletteSetupData> content in DataTableManager.Instance._pontaRouletteSetupData)
        {
            if (content.Value.RouletteType == mainTaype && content.Value.RouletteType2 == subType)
            {
                return content.Value.CompletePoint;
            }
        }
        return 0;
    }
    public static void GetNormalPontaRouletteSetupData(int completePointID, out ushort mainType, out ushort subType)
    {
        mainType = 0;
        subType = 0;
        if (completePointID < 0)
        {
            return;
        }
        // Keeps the subtype of every type-0 row whose CompletePoint is at most completePointID, so
        // the last qualifying row in enumeration order wins, and mainType stays 0. E.g. rows at
        // points 0, 100 and 250 with subtypes 1, 2 and 3, enumerated in that order, give subtype 2
        // for 180.
        foreach (KeyValuePair<ushort, PontaRouletteSetupData> content in DataTableManager.Instance._pontaRouletteSetupData)
        {
            if (content.Value.RouletteType == 0)
            {
                if (completePointID >= content.Value.CompletePoint)
                {
                    subType = content.Value.RouletteType2;
                }
            }
        }
    }
    public static void GetSpecialPontaRouletteSetupData(int completePointID, out ushort mainType, out ushort subType)
    {
        mainType = 0;
        subType = 0;
        if (completePointID < 0)
        {
            return;
        }
        // Same scan over type-1 rows. mainType becomes 1 only when some row qualifies; otherwise
        // both outputs stay 0, as they do for negative input.
        foreach (KeyValuePair<ushort, PontaRouletteSetupData> content in DataTableManager.Instance._pontaRouletteSetupData)
        {
            if (content.Value.RouletteType == 1)
            {
                if (completePointID >= content.Value.CompletePoint)
                {
                    mainType = 1;
                    subType = content.Value.RouletteType2;
                }
            }
        }
    }
}
