/*
 * Per-dog record: display and localized text, tier and type bytes, the key of the next dog, shop
 * bonus keys, and numeric speed, experience, profit and base shop cost.
 */
using UnityEngine;
using System;

public struct DogeData
{
	public string Name;
	public string LocalName;
	public string LocalInfo;
    //階級(紫中小金)
	public byte Stage;
    //名稱階級
	public int Level;
    //甚麼柯基犬
	public byte Type;
    //下一個狗
	public string Next;
    public string ShopUnlock;
    //免費商城的BonusKey
	public string ShopFree;
    //直購商城的BonusKey
	public string Shop10Per;

	public float Speed;
	public long Exp;
	public long Profit;
    //商城花費
	public long BaseCost;
	public ShareBackground ShareBackground;
}
