/*
 * Abstract base for item table rows, where subclasses implement the getters and fill the protected
 * fields from their own columns. GetItemColorName builds on two of these getters. It takes the
 * show name up to its first full-width parenthesis and colours it by quality.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using XLua;


public abstract class CItemBaseLoader : CBaseLoader
{
	//物品名称
	protected string m_sName;

	//物品显示名称（含品阶）
	protected string m_sShowName;


	//物品品阶
	protected byte m_byQuality;

	//物品级别
	protected byte m_byLevel;

	//物品对应图集ID
	protected uint m_collectID;

	//收购价格
	protected int m_nBuyPrice;

	//出售价格
	protected int m_nSellPrice;

	//钻石价格
	protected int m_nBuyDiamondPrice;

	//物品图标Key
	protected string m_sIcon;

	//图标所在图集路径
	protected string m_atlasPath;

	protected List<string> m_sPath = new List<string>();

	public string GetItemColorName()
	{
		// Split on the full-width '（', so "Sword（Blue）" keeps "Sword". A name without that
		// character is kept whole.
		string[] array = this.GetShowName().Split(new char[]
		{
			'\uff08'
		});

		if (array == null || array.Length < 1)

		{
			return string.Empty;
		}

		string text = array[0];

		byte b = this.GetQuality();

		// Qualities 1 to 5 pick a colour below. Any other value, 0 included, keeps this white.
		Color color = new Color(1f, 1f, 1f, 1f);

		switch (b)

		{

		case 1:

			color = new Color(255f, 255f, 255f, 1f);

			break;

		case 2:

			color = new Color(0f, 255f, 0f, 1f);

			break;

		case 3:

			color = new Color(0f, 171f, 255f, 1f);

			break;

		case 4:

			color = new Color(255f, 0f, 255f, 1f);

			break;

		case 5:

			color = new Color(247f, 157f, 45f, 1f);

			break;

		}
		// The chosen Color and the trimmed name go to UITool.GetColorStringToX, whose result is
		// returned.
		text = UITool.GetColorStringToX(text, color);

		return text;

	}

	//物品名称
	public abstract string GetName();

	//物品显示名称（含品阶）
	public abstract string GetShowName();

	//物品品阶
	public abstract byte GetQuality();

	//物品级别
	public abstract byte GetLevel();

	//物品对应图集ID
	public abstract uint GetColletID();

	//收购价格
	public abstract int GetBuyPrice();

	//出售价格
	public abstract int GetSellPrice();

	//钻石价格
	public abstract int GetBuyDiamondPrice();

	//物品图标KEY
	public abstract string GetIcon();

	//物品图标所在图集路径
	public abstract string GetAtlasPath();

	//物品图标显示路径
	public abstract List<string> GetPath();
}
