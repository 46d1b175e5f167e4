/*
 * Exposes one row of a shop table as properties, each read from a fixed column through the
 * base-class helpers. The properties cover shop and item IDs, page, quantity, kind, consumption
 * ID, payment ID, price and icon.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CShopLoader : CBaseLoader
{
    uint m_shopid;
	int m_itemtype;
	uint m_itemid;
	int m_number;
	int m_kind;
	uint m_consumeId;
    string m_payId;
	int m_price;    //人民币价格
    string m_Icon;

    public uint shopId
    {
        get { return GetUInt32(ref m_shopid, list[0]); }
    }

	public int page
	{
		// The page comes from column 1 and is stored in the m_itemtype field.
		get { return GetInt32(ref m_itemtype, list[1]); }
	}

	public uint itemId
	{
		get { return GetUInt32(ref m_itemid, list[2]); }
	}
   
	/// <summary>
	/// Column 3 is skipped; the quantity comes from column 4.
	/// </summary>
	public int number
	{
		get { return GetInt32(ref m_number, list[4]); }
	}

	public int kind
	{
		get { return GetInt32(ref m_kind, list[5]); }
	}

	public uint consumeId
	{
		get { return GetUInt32(ref m_consumeId, list[6]); }
	}

    public string PayId
    {
        get { return GetString(ref m_payId, list[7]); }
    }

    public int price
	{
		get { return GetInt32(ref m_price, list[8]); }
	}

    public string Icon
    {
        get { return GetString(ref m_Icon, list[9]); }
    }
}
