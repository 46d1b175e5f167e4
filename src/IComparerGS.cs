/*
 * Orders pack items for sorting. Items that the player's home avatar level allows to use come
 * before items whose use level is higher. Within each group, the item with the larger CalPartsGS
 * value comes first. Each call looks up static part info for both items by uiItemId and reads the
 * level from the CPlayer singleton.
 */
using System.Collections.Generic;
using Protocol;
using XLua;
[XLua.Hotfix]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class IComparerGS : IComparer<PackItemInfo>
{
    /// <summary>
    /// These hold the static info of the pair compared last; each Compare call overwrites both
    /// before reading them.
    /// </summary>
    private CPartsLoader equip1;
    private CPartsLoader equip2;
    private float GSnum;


    public int Compare(PackItemInfo item1, PackItemInfo item2)
    {
        equip1 = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(item1.uiItemId);
        equip2 = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(item2.uiItemId);

        var m_player = SingletonObject<CPlayer>.GetInst();
        if (m_player == null)
        {
            MyLog.LogError("没有");
        }


        stHomeAvatarInfo avatarInfo = m_player.GetHomeAvatarInfo();
        // An item with no static part info compares as equal to anything, so its place relative to
        // others is left to the sort algorithm.
        if (equip1 == null || equip2 == null)
        {

            return 0;
        }
        // An item is unusable when its use level exceeds the player level; at level 30, an item
        // needing 40 is unusable and one needing 30 is usable.
        if (equip1.GetUseLevel() > avatarInfo.uiPlayerLevel)
        {
            if (equip2.GetUseLevel() > avatarInfo.uiPlayerLevel)
            {

                // When both are unusable they are ranked by GS from the item index, descending, so
                // GS 900 against GS 500 returns -1.
                if (Common.CalPartsGS(item1.uiIndex) > Common.CalPartsGS(item2.uiIndex))
                {
                    return -1;

                }
                else if (Common.CalPartsGS(item1.uiIndex) < Common.CalPartsGS(item2.uiIndex))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                // Only item1 is unusable here, so it sorts after item2.
                return 1;
            }
        }
        else
        {
            if (equip2.GetUseLevel() > avatarInfo.uiPlayerLevel)
            {
                // equip1 is already known to be usable in this branch, so this reaches the -1
                // below and puts the usable item1 first.
                if (equip1.GetUseLevel() > avatarInfo.uiPlayerLevel)
                {
                    if (Common.CalPartsGS(item1.uiIndex) > Common.CalPartsGS(item2.uiIndex))
                    {
                        return -1;

                    }
                    else if (Common.CalPartsGS(item1.uiIndex) < Common.CalPartsGS(item2.uiIndex))
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return -1;
                }

            }
            else
            {

                // When both are usable they get the same descending GS order as an unusable pair.
                if (Common.CalPartsGS(item1.uiIndex) > Common.CalPartsGS(item2.uiIndex))
                {
                    return -1;

                }
                else if (Common.CalPartsGS(item1.uiIndex) == Common.CalPartsGS(item2.uiIndex))
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }

        }


    }
}
