/*
 * Plain record describing one in-app purchase product and the currencies, items and pets it
 * grants.
 */
using System;

public class InAppPurchaseData{

    public UInt16 ID;
	public string product_id;
	public int diamond;
	public int diamond_free;
	public int sell_price;
	public int coin;
	public int ponta;
	public string item;
    public string pet;
	public UInt16 reward_title;
	public UInt16 reward_desc;

}
