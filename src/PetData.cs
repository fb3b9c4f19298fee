/*
 * One row of the pet table. Pet.RefreshValue combines HPFormula and AtkFormula with the HpInt and
 * AtkInt multipliers, and PetNAME and PetInfo are looked up through DataTableManager.GetString.
 */
using System;

public class PetData
{
    public UInt16 ID;
    public UInt16 PetNAME;
    public string PetTextureName;
    public Byte PetKind;
    public Byte PetRare;
    public UInt16 PetHP;
    public UInt16 PetAtk;
    public Byte PetBulletType;
    public Byte BulletSpeed;
    public UInt16 PetSkill;
    public UInt16 LeaderSkill;
    public UInt16 FriendSkill;
    public UInt16 HPFormula;
    public UInt16 AtkFormula;
    public UInt16 PetInfo;
    public float AtkInt;
    public float HpInt;
}
