using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// Helpers shared by the whole game.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public static class Common
{
    private static float m_timeScale = 1f;

    /// <summary>
    /// The game's time scale; CopyTimeScale follows every change.
    /// </summary>
    public static float TimeScale
    {
        get { return m_timeScale; }
        set
        {
            m_timeScale = value;
            CopyTimeScale = value;
        }
    }

    public static float CopyTimeScale = 1f;

    /// <summary>
    /// The name to show for a player. Player names may not start with a digit (NickNameMediator), so
    /// an all-digit name is the text id of a name the game gives itself and is shown as that text.
    /// The result passes through unchanged, so applying this twice is harmless.
    /// </summary>
    public static string SetPlayerName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }
        uint textId;
        if (uint.TryParse(name, out textId))
        {
            string text = CGUITextLoader.GetText(textId);
            if (!string.IsNullOrEmpty(text))
            {
                return text;
            }
        }
        return name;
    }

    /// <summary>
    /// The guarded form of an attribute: value * key1 + key2 (ClientMain draws the keys at start).
    /// It is a straight line, so stCharacterCard can invert it.
    /// </summary>
    public static double EncryptNumber(double value, int key1, int key2)
    {
        return value * key1 + key2;
    }

    /// <summary>
    /// The first object named boneName in root's tree (root included, inactive ones too); null
    /// when there is none.
    /// </summary>
    public static Transform GetBone(Transform root, string boneName)
    {
        if (root == null || string.IsNullOrEmpty(boneName))
        {
            return null;
        }
        Transform[] bones = root.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < bones.Length; i++)
        {
            if (bones[i].name == boneName)
            {
                return bones[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Fighting value each attribute point adds, by EnumAttr (the weights of the fighting value of
    /// technique, CTechLoader.GetGSValue).
    /// </summary>
    private static readonly Dictionary<uint, float> GS_WEIGHTS = new Dictionary<uint, float>
    {
        { (uint)Protocol.EnumAttr.ATTR_HP, 0.8f },
        { (uint)Protocol.EnumAttr.ATTR_ATTACK, 1f },
        { (uint)Protocol.EnumAttr.ATTR_DEFENSE, 1f },
        { (uint)Protocol.EnumAttr.ATTR_HIT, 4.8f },
        { (uint)Protocol.EnumAttr.ATTR_DODGE, 4.8f },
        { (uint)Protocol.EnumAttr.ATTR_CRIT, 6.7f },
        { (uint)Protocol.EnumAttr.ATTR_CRITHURT, 10000f },
        { (uint)Protocol.EnumAttr.ATTR_SPEED, 50000f },
    };

    /// <summary>
    /// Fighting value of the equipment in pack slot index (bag or worn), from its base and random
    /// attributes; 0 for an empty slot.
    /// </summary>
    public static float CalPartsGS(ushort index)
    {
        List<Protocol.PackItemInfo> equips = SingletonObject<ItemManager>.GetInst().GetEquipItemList(true);
        for (int i = 0; i < equips.Count; i++)
        {
            if (equips[i].uiIndex == index)
            {
                return AttributeGS(equips[i].uiBaseAtt) + AttributeGS(equips[i].uiRandAtt);
            }
        }
        return 0f;
    }

    // Each entry is (value kind, EnumAttr, amount): kind 1 is a plain amount, any other kind is in
    // ten-thousandths, and kind 0 is no attribute.
    private static float AttributeGS(List<Protocol.TrebleValue> attributes)
    {
        float gs = 0f;
        for (int i = 0; i < attributes.Count; i++)
        {
            Protocol.TrebleValue attribute = attributes[i];
            float weight;
            if (attribute.v1 == 0 || !GS_WEIGHTS.TryGetValue(attribute.v2, out weight))
            {
                continue;
            }
            float value = attribute.v1 == 1 ? attribute.v3 : attribute.v3 / 10000f;
            gs += weight * value;
        }
        return gs;
    }

    /// <summary>
    /// The text of a server result code: the interface text whose id is the code, or the code
    /// itself when the text table has none.
    /// </summary>
    public static string GetErrorString(int code)
    {
        string text = code >= 0 ? CGUITextLoader.GetText((uint)code) : string.Empty;
        return string.IsNullOrEmpty(text) ? code.ToString() : text;
    }

    public static string GetErrorString(uint code)
    {
        string text = CGUITextLoader.GetText(code);
        return string.IsNullOrEmpty(text) ? code.ToString() : text;
    }

    // Attribute names are interface texts 9900001 on, in the attribute order of the technique
    // table (CTechLoader): 1 life, 2 energy, 3 attack, 4 defence, ...
    private const uint ATTRIBUTE_NAME_TEXT_BASE = 9900000;

    /// <summary>
    /// Name of a property kind of a skin or soul (1 life, 2 energy, 3 attack, ...); empty for 0.
    /// </summary>
    public static string GetShuxingTipText(uint kind)
    {
        return kind == 0 ? string.Empty : CGUITextLoader.GetText(ATTRIBUTE_NAME_TEXT_BASE + kind);
    }

    /// <summary>
    /// Puts go and everything below it (inactive objects too) on layer.
    /// </summary>
    public static void SetObjectAlllayer(GameObject go, int layer)
    {
        if (go == null)
        {
            return;
        }
        Transform[] all = go.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < all.Length; i++)
        {
            all[i].gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Distance between two points seen from above (height left out).
    /// </summary>
    public static float Get2DVecter3Length(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x;
        float dz = a.z - b.z;
        return Mathf.Sqrt(dx * dx + dz * dz);
    }

    public static float GetHorizontalDis(Vector3 a, Vector3 b)
    {
        return Get2DVecter3Length(a, b);
    }

    /// <summary>
    /// 0 to 3 for the jobs 11000001 to 11000004 (DEFINE.JOB_ID_*).
    /// </summary>
    public static int GetJobIndex(uint job)
    {
        return (int)((long)job - DEFINE.JOB_START_ID) - 1;
    }

    /// <summary>
    /// Head icon of a job, as the friend and union lists show it.
    /// </summary>
    public static void SetPlayerIcon(uint job, CSprite sprite)
    {
        if (sprite == null)
        {
            return;
        }
        string icon = string.Empty;
        switch (job)
        {
            case DEFINE.JOB_ID_CHIKE:
                icon = "ck";
                break;
            case DEFINE.JOB_ID_SHENGWUSHI:
                icon = "zs";
                break;
            case DEFINE.JOB_ID_FASHI:
                icon = "fs";
                break;
            case DEFINE.JOB_ID_ZHAOHUANSHI:
                icon = "professionicon_kuangzh";
                break;
            default:
                MyLog.LogWarning("SetPlayerIcon: no icon for job " + job);
                break;
        }
        sprite.SetSprite(icon, false);
    }

    /// <summary>
    /// Quality colours 1 to 5 (white, green, blue, purple, orange), named as in
    /// DEFINE.EQUIP_QULITY_ICON; white, which has no icon there, is "bai".
    /// </summary>
    private static readonly string[] QUALITY_COLOURS = { "bai", "lv", "lan", "zi", "chen" };

    private static string QualitySprite(string kind, int quality)
    {
        if (quality < 1 || quality > QUALITY_COLOURS.Length)
        {
            return string.Empty;
        }
        return kind + QUALITY_COLOURS[quality - 1];
    }

    /// <summary>
    /// Frame sprite of an item card of that quality, e.g. "kuang_zi" for purple.
    /// </summary>
    public static string GetQualityFrame(int quality)
    {
        return QualitySprite("kuang_", quality);
    }

    /// <summary>
    /// Gem-shaped quality mark of an item, e.g. "baoshi_lan" for blue.
    /// </summary>
    public static string GetQualityBaoShi(int quality)
    {
        return QualitySprite("baoshi_", quality);
    }

    /// <summary>
    /// Star mark of that quality, e.g. "xing_chen" for orange.
    /// </summary>
    public static string GetQualityStar(int quality)
    {
        return QualitySprite("xing_", quality);
    }

    /// <summary>
    /// Quality mark of a partner (mercenary) card, e.g. "yongbing_lv" for green.
    /// </summary>
    public static string GetYongBingQuality(int quality)
    {
        return QualitySprite("yongbing_", quality);
    }

    /// <summary>
    /// Steps (x, z) through the cells around (0, 0) ring by ring, one cell per call: the 8 cells of
    /// ring 1 from (1, 0) anticlockwise, then the 16 of ring 2, and so on. index counts the calls.
    /// </summary>
    public static void GetNextOffset(ref int x, ref int z, ref int index)
    {
        index++;
        int n = index;
        int ring = (int)Math.Ceiling((Math.Sqrt(n + 1) - 1) / 2);
        int side = 2 * ring;
        int p = n - (2 * ring - 1) * (2 * ring - 1);
        if (p < side)
        {
            x = ring;
            z = -ring + 1 + p;
        }
        else if (p < 2 * side)
        {
            x = ring - 1 - (p - side);
            z = ring;
        }
        else if (p < 3 * side)
        {
            x = -ring;
            z = ring - 1 - (p - 2 * side);
        }
        else
        {
            x = -ring + 1 + (p - 3 * side);
            z = -ring;
        }
    }

    /// <summary>
    /// The cell (x, z) of a grid of cells spacing apart centred on center.
    /// </summary>
    public static Vector3 GetJiugongPosition(int x, int z, Vector3 center, float spacing)
    {
        return new Vector3(center.x + x * spacing, center.y, center.z + z * spacing);
    }

    /// <summary>
    /// Local time of a Unix time stamp in seconds.
    /// </summary>
    public static DateTime StampToDateTime(string stamp)
    {
        long seconds;
        if (!long.TryParse(stamp, out seconds))
        {
            MyLog.LogError("StampToDateTime: not a time stamp: " + stamp);
            seconds = 0;
        }
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
    }

    // How far above and below a point the ground is looked for.
    private const float GROUND_SEARCH_HEIGHT = 50f;

    /// <summary>
    /// The point on the walkable ground (terrain layer) straight above or below position; position
    /// itself when there is no ground there.
    /// </summary>
    public static Vector3 NavSamplePosition(Vector3 position)
    {
        Ray ray = new Ray(position + Vector3.up * GROUND_SEARCH_HEIGHT, Vector3.down);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, GROUND_SEARCH_HEIGHT * 2f, 1 << DEFINE.TERRAINLAYER))
        {
            return hit.point;
        }
        return position;
    }

    /// <summary>
    /// What a reward id is (Protocol.EnumBoxItemType): 2 a partner, 1 an equipment, 0 an item.
    /// </summary>
    public static ushort GetRewardTypeFromID(uint id)
    {
        if (SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(id) != null)
        {
            return (ushort)Protocol.EnumBoxItemType.BoxItemType_Partner;
        }
        if (SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(id) != null)
        {
            return (ushort)Protocol.EnumBoxItemType.BoxItemType_Equip;
        }
        return (ushort)Protocol.EnumBoxItemType.BoxItemType_Item;
    }

    /// <summary>
    /// The point distance along the ray from origin towards target.
    /// </summary>
    public static Vector3 GetRayPosition(Vector3 origin, Vector3 target, float distance)
    {
        Vector3 direction = target - origin;
        if (direction == Vector3.zero)
        {
            return origin;
        }
        return origin + direction.normalized * distance;
    }

    public static bool IsVIP(uint vipLevel)
    {
        return vipLevel > 0;
    }

    /// <summary>
    /// Lets the two colliders pass through each other (ignore) or collide again.
    /// </summary>
    public static void IgnoreCollision(Collider collider, BoxCollider other, bool ignore)
    {
        if (collider == null || other == null)
        {
            return;
        }
        Physics.IgnoreCollision(collider, other, ignore);
    }

    /// <summary>
    /// point turned about the vertical axis through center by angle radians (anticlockwise seen
    /// from above); its height is kept.
    /// </summary>
    public static Vector3 PointRotate(Vector3 center, Vector3 point, double angle)
    {
        double dx = point.x - center.x;
        double dz = point.z - center.z;
        double cos = Math.Cos(angle);
        double sin = Math.Sin(angle);
        return new Vector3((float)(center.x + dx * cos - dz * sin), point.y, (float)(center.z + dx * sin + dz * cos));
    }

    /// <summary>
    /// A colour from "r~g~b" or "r~g~b~a" with parts from 0 to 255 (the separators given); "0" or
    /// nothing is white.
    /// </summary>
    public static Color GetColor(string text, char[] separator)
    {
        if (string.IsNullOrEmpty(text) || text == "0")
        {
            return Color.white;
        }
        string[] parts = text.Split(separator);
        if (parts.Length < 3)
        {
            MyLog.LogError("GetColor: not a colour: " + text);
            return Color.white;
        }
        Color color = new Color(ColourPart(parts[0]), ColourPart(parts[1]), ColourPart(parts[2]), 1f);
        if (parts.Length > 3)
        {
            color.a = ColourPart(parts[3]);
        }
        return color;
    }

    private static float ColourPart(string part)
    {
        float value;
        float.TryParse(part, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
        return Mathf.Clamp01(value / 255f);
    }
}
