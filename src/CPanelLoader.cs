/*
 * Describes one UI panel row and lets callers look up panels by name. Instance properties parse
 * columns 1 to 10 through CBaseLoader helpers. A static dictionary taken from the
 * CStaticDownload<CPanelLoader> singleton is fetched again whenever it is null or empty, and
 * GetPanelInfo scans it for a matching PanelName.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless), LuaCallCSharp(XLua.GenFlag.No)]
public class CPanelLoader : CBaseLoader
{
	private string panelName = string.Empty;

	private byte uiType;

	private byte anchorDot;

	private bool isFixed;

	private int depth;

	private bool popWindow;

	private bool bFullScreen;

	private bool bCommonBackground;

	private byte byCommonBackgroundAttr;

	private byte byAddCollider;

	private static Dictionary<uint, CPanelLoader> panelDict;

	public string PanelName
	{
		get
		{
			return base.GetString(ref this.panelName, this.list[1]);
		}
	}

	public eUICameraType UIType
	{
		get
		{
			// The stored byte is cast directly to eUICameraType with no range check.
			return (eUICameraType)base.GetByte(ref this.uiType, this.list[2]);
		}
	}

	public byte AnchorDot
	{
		get
		{
			return base.GetByte(ref this.anchorDot, this.list[3]);
		}
	}

	public bool IsFixed
	{
		get
		{
			return base.GetBoolean(ref this.isFixed, this.list[4]);
		}
	}

	public int Depth
	{
		get
		{
			return base.GetInt32(ref this.depth, this.list[5]);
		}
	}

	public bool PopWindow
	{
		get
		{
			return base.GetBoolean(ref this.popWindow, this.list[6]);
		}
	}

	public bool FullScreen
	{
		get
		{
			return base.GetBoolean(ref this.bFullScreen, this.list[7]);
		}
	}

	public bool CommonBackground
	{
		get
		{
			return base.GetBoolean(ref this.bCommonBackground, this.list[8]);
		}
	}

	public byte CommonBackgroundAttr
	{
		get
		{
			return base.GetByte(ref this.byCommonBackgroundAttr, this.list[9]);
		}
	}

	public bool AddCollider
	{
		get
		{
			// The return value is ignored; the result relies on GetByte having written the parsed
			// column into byAddCollider. A stored 0 gives true and any other value gives false.
			base.GetByte(ref this.byAddCollider, this.list[10]);
			return ((int)this.byAddCollider == 0) ? true : false;
		}
	}

	public static Dictionary<uint, CPanelLoader> GetPanelDict
	{
		get
		{
			// An empty dictionary counts as not loaded, so a lookup made before the data arrives
			// fetches again on the next access.
			if (CPanelLoader.panelDict == null || CPanelLoader.panelDict.Count <= 0)
			{
				CPanelLoader.panelDict = SingletonObject<CStaticDownload<CPanelLoader>>.GetInst().GetDict();
			}
			return CPanelLoader.panelDict;
		}
	}

	public static CPanelLoader GetPanelInfo(string name)
	{
		CPanelLoader cPanelLoader = null;
		Dictionary<uint, CPanelLoader> getPanelDict = CPanelLoader.GetPanelDict;
		// Linear scan in dictionary enumeration order; with duplicate names, whichever entry the
		// enumerator yields first is returned.
		using (Dictionary<uint, CPanelLoader>.Enumerator enumerator = getPanelDict.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<uint, CPanelLoader> current = enumerator.Current;
				if (current.Value.PanelName == name)
				{
					cPanelLoader = current.Value;
					break;
				}
			}
		}
		// A miss is logged and null is returned, so callers must check the result.
		if (cPanelLoader == null)
		{
			MyLog.LogError("can't find panel:" + name);
		}
		return cPanelLoader;
	}
}
