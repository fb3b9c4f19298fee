/*
 * Plain data classes for table rows and server records, plus RewardData, which parses a reward
 * string into display details. StagePoint and NPCData return their ID from GetDictionaryKey
 * through DataIDInterFace<UInt16>. Tower reads TowerData, WaveInfo groups StageEnemyData rows, Pet
 * reads LVData's rarity columns, and UnitInfoGenerator copies NPCData and tower stats into units.
 */
using System;
using System.Collections.Generic;
using com.Lorvoro.PuzzleBattle;

/// <summary>
/// Base stats for a tower. Tower adds level formulas to atk and hp, and UnitInfoGenerator divides
/// atkspeed by ATTACK_INTERVAL_UNIT.
/// </summary>
public class TowerData
{
    public UInt16 ID;
    public UInt16 NAME;
    public string TextureName;
    public string BulletName;
    public byte Size;
    public UInt16 atk;
    public byte atkspeed;
    public byte atkrange;
    public UInt16 hp;
}

public class StagePoint : DataIDInterFace<UInt16>
{
    public UInt16 ID;
    public byte EnergyCost;
    public byte PreLevel;
    public UInt16 PrePoint;
    public byte PointArea;
    public byte PointType;
    public string PointPosition;
    public UInt16 AwardEXP;
    public UInt16 AwardGold;
    public UInt16 AwardPetEXP;
    public UInt16 ExtraExp;
    public UInt16 RamAward;
    public UInt16 GetPet1;
    public UInt16 GetPet2;
    public byte Tower1X;
    public byte Tower1Y;
    public byte Tower2X;
    public byte Tower2Y;
    public byte Tower3X;
    public byte Tower3Y;
    public byte Tower4X;
    public byte Tower4Y;

    #region DataIDInterFace
    public ushort GetDictionaryKey()
    {
        return this.ID;
    }
    #endregion
}

/// <summary>
/// One enemy row of a stage wave. WaveInfo copies Point and Wave into StageID and WaveNo, keeps the
/// largest no as the wave total, and reads no1 to no3 as the per-type amounts.
/// </summary>
public class StageEnemyData
{
    public UInt16 Point;
    public byte Wave;
    public UInt16 WaveTime;
    public byte no;
    public UInt16 enemies1;
    public byte no1;
    public UInt16 enemies2;
    public byte no2;
    public UInt16 enemies3;
    public byte no3;
}

public class Skill
{
    public UInt16 ID;
    public UInt16 SkillName;
    public UInt16 SkillInfo;
    public byte casthow;
    public byte castwhat;
    public byte castrange;
    public float castvalue;
    public float castvalue2;
    public string CastEff;
    public string AtkEff;
    public string HitEff;
}

public class NPCData : DataIDInterFace<UInt16>
{
    public UInt16 ID;
    public string NPCNAME;
    public string NPCTextureName;
    public byte NPCSize;
    public byte NPCMoveMode;
    public byte NPCAtkMode;
    public UInt16 NPCAtk;
    /// <summary>
    /// Converted to UnitInfo.AttackSpeed by dividing by 60.
    /// </summary>
    public byte NPCAtkSpeed;
    public byte NPCAtkRange;
    public UInt32 NPCHP;
    public float NPCMoveSpeed;
    public byte NPCType;

    public UInt16 GetDictionaryKey()
    {
        return this.ID;
    }
}

public class StoreData{
	public UInt16 commodity_id;
	public UInt16 commodity_type;
	public UInt16 commodity_goods_name;
	public UInt16 commodity_goods_Info;
    public string commodity_goods_num;
	public UInt16 commodity_sell_type;
	public UInt16 commodity_sell_price;
}

public class PostData{

    public Int32 post_id;
    public string post_title;
    public string post_content;
    public DateTime start_time;
    public DateTime end_time;
}

/// <summary>
/// Pet reads one of the rare1 to rare5 columns, chosen by its rarity.
/// </summary>
public class LVData
{
    public UInt16 lv;
    public UInt32 Player;
    public UInt32 Type;
    public UInt32 Value;
    public UInt32 rare1;
    public UInt32 rare2;
    public UInt32 rare3;
    public UInt32 rare4;
    public UInt32 rare5;
}

/// <summary>
/// Names and URLs stored separately for Chinese, Japanese and English.
/// </summary>
public class WebviewData
{
    public UInt16 WebviewID{ get; set;}
    public string ChineseName{ get; set;}
    public string JapaneseName{ get; set;}
    public string EnglishName{ get; set;}
    public string ChineseURL{ get; set;}
    public string JapaneseURL{ get; set;}
    public string EnglishURL{ get; set;}
}

public class LoginRewardData
{
    public UInt16 ID;
    public UInt16 reward_type;
    public UInt16 reward_day_id;
    public UInt16 coin;
    public UInt16 friendship;
    public UInt16 diamond;
    public UInt16 ponta;
    public string pet;
    public string item;
    public UInt16 reward_title;
    public UInt16 reward_desc;
}

public class PontaRouletteSetupData
{
    public UInt16 ID;
    public UInt16 RouletteType;
    public UInt16 RouletteType2;
    public UInt16 CompletePoint;
}

public class PontaRouletteData
{
    public UInt16 ID;
    public UInt16 RewardType;
    public string RewardDetial;
    public UInt16 RouletteType;
    public UInt16 RouletteType2;
    public string RewardName;
    public string RewardPname;
}

/// <summary>
/// Pet names and tips stored separately for Chinese, Japanese and English.
/// </summary>
public class PatchTipsData
{
    public UInt16 TipID{ get; set;}
    public UInt16 Type{ get; set;}
    public string TextureName{ get; set;}
    public string Chinese_PetName{ get; set;}
    public string Japanese_PetName{ get; set;}
    public string English_PetName{ get; set;}
    public string Chinese_Tips{ get; set;}
    public string Japanese_Tips{ get; set;}
    public string English_Tips{ get; set;}
}

namespace com.Lorvoro.PuzzleBattle
{
    /// <summary>
    /// Display data derived from a reward string: type, sprite directory, texture and amount.
    /// </summary>
    public class RewardDetial
    {
        public RewardType Type { get; set; }
        public string DirectoryName { get; set; }
        public string TextureName { get; set; }
        public int RewardNumber { get; set; }
    }

    public class RewardData
    {
        private static Dictionary<string, int> tm;

        /// <summary>
        /// One instance reused by every assignment to user_reward_detial. Fields a parse does not
        /// set keep their earlier values, and rewardDetial hands out this same object.
        /// </summary>
        private RewardDetial _rewardDetial = new RewardDetial();
        
        public int user_reward_id { get; set; }
        public int user_reward_type { get; set; }
        public int user_reward_title { get; set; }
        public string user_reward_friend_name { get; set; }
        public int user_reward_source { get; set; }
        public int user_reward_desc { get; set; }
        public string user_reward_detial
        {

            set
            {
                // Expects "type:payload". Diamond and coin take an amount, so "coin:500" gives
                // RewardNumber 500. Pet and item take "id,count", so "pet:12,3" looks up pet 12
                // and gives RewardNumber 3. An unknown type changes nothing. A missing part throws
                // IndexOutOfRangeException, and a non-numeric number throws FormatException.
                string[] veryDetial = value.Split(':');

                switch (veryDetial[0])
                {
                    case "diamond":
                        {
                            _rewardDetial.Type = RewardType.diamond;
                            _rewardDetial.DirectoryName = "item";
                            _rewardDetial.TextureName = "icon_cystal";
                            _rewardDetial.RewardNumber = int.Parse(veryDetial[1]);
                            break;
                        }
                    case "coin":
                        {
                            _rewardDetial.Type = RewardType.coin;
                            _rewardDetial.DirectoryName = "item";
                            _rewardDetial.TextureName = "icon_coin";
                            _rewardDetial.RewardNumber = int.Parse(veryDetial[1]);

                            break;
                        }
                    case "pet":
                        {
                            _rewardDetial.Type = RewardType.pet;
                            string[] detail = veryDetial[1].Split(',');
                            _rewardDetial.DirectoryName = "units_sprite";
                            PetData data = DataTableManager.GetPetData(UInt16.Parse(detail[0]));
                            // If no row is found, the previous TextureName stays.
                            if (data != null) _rewardDetial.TextureName = data.PetTextureName;
                            _rewardDetial.RewardNumber = int.Parse(detail[1]);

                            break;
                        }
                    case "item":
                        {
                            _rewardDetial.Type = RewardType.item;
                            string[] detail = veryDetial[1].Split(',');
                            _rewardDetial.DirectoryName = "item";
                            ItemData data = DataTableManager.GetItemData(UInt16.Parse(detail[0]));
                            if (data != null) _rewardDetial.TextureName = data.ItemTextureName;
                            _rewardDetial.RewardNumber = int.Parse(detail[1]);

                            break;
                        }

                }
            }
        }

        public RewardDetial rewardDetial
        {
            get { return _rewardDetial; }
        }
        public string user_reward_get_date { get; set; }


    }
}
