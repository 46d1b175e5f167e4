/*
 * Orders pack items by the key of their static part info, ascending, and on equal keys puts the
 * larger uiItemNum stack first; items without static info compare as equal. TransformEquipType
 * maps an equip type to a byte rank matching the SortEquipType values.
 */
using System.Collections.Generic;
using Protocol;
using UnityEngine;
using XLua;
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[Hotfix]
public class IComparerPackItem : IComparer<PackItemInfo>
{
    private CPartsLoader equip1;
    private CPartsLoader equip2;

    private enum SortEquipType
    {
        HeadwearType = 0,
        NecklaceType ,
        RingType,
        ShoeType,
    }

    public int Compare(PackItemInfo item1, PackItemInfo item2)
    {
        equip1 = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(item1.uiItemId);
        equip2 = SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().GetStaticInfo(item2.uiItemId);
        if (equip1 == null || equip2 == null)
        {

            return 0;
        }

        // A smaller key sorts first, so key 5 against key 7 returns -1 for item1.
        if (equip1.GetKey() > equip2.GetKey())
        {
            return 1;
        }
        else if (equip1.GetKey() == equip2.GetKey())
        {
            // On equal keys the larger count goes first, so 10 against 3 returns -1.
            if (item1.uiItemNum < item2.uiItemNum)
            {
                return 1;

            }
            else if (item1.uiItemNum == item2.uiItemNum)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
    }


    /// <summary>
    /// Headwear, Necklace and Ring give 0, 1 and 2, and every other type falls through to 3.
    /// </summary>
    public byte TransformEquipType(eChaarcterEquipType type)
    {
        if (type == eChaarcterEquipType.Headwear)
        {
            return 0;
        }
        else if (type == eChaarcterEquipType.Necklace)
        {
            return 1;
        }
        else if (type == eChaarcterEquipType.Ring)
        {
            return 2;
        }
        return 3;
    }
}
