/*
 * Plain row of per-rarity settings for pets.
 */
using System;

public class PetRareData
{
    public UInt16 PetRare;
    public UInt16 MaxLevel;
    public UInt16 EnhancePrice;
    public UInt16 RarePrice;
    public UInt32 EnhancExp;
    public UInt32 SellPrice;

}
