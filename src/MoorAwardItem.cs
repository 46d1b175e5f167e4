/*
 * Plain data record holding an award's type, item ID and count.
 */
using XLua;

[Hotfix, LuaCallCSharp(GenFlag.No)]
public class MoorAwardItem
{
	public uint uiType;
	public uint uiItemId;
	public uint uiNumber;
}
