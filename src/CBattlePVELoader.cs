/*
 * Reads one PVE stage row through typed getters and offers static queries over the table held by
 * SingletonObject<CStaticDownload<CBattlePVELoader>>. Each getter passes its private backing field
 * by reference to a CBaseLoader helper, together with one list entry, and gets back a number, a
 * string, a Vector3 ('~'-separated) or a list ('$'-separated). The static methods scan the whole
 * dictionary and compare each row's chapter, map ID or three battle IDs. Several of them stop at
 * the first match in the dictionary's enumeration order. GetChapterStar also combines the rows
 * with the player's battle info from SingletonObject<CPlayer>.
 */
using System.Collections.Generic;
using XLua;
using UnityEngine;

[LuaCallCSharp, Hotfix]
public class CBattlePVELoader : CBaseLoader
{
    /// <summary>
    /// Backing fields, one per getter below. Each is handed by reference to the base helper with
    /// the list entry its getter reads, from entry 0 (pveIndex) up to entry 21
    /// (cameraStayRotation).
    /// </summary>
    private uint pveIndex = 0;
    private uint normalBattleID = 0;
    private uint difficultyBattleID = 0;
    private uint hellBattleID = 0;
    private List<uint> unlockList = new List<uint>();
    private Vector3 anchorDot = Vector3.zero;
    private uint currentChapter = 0;
    private Vector3 battlePveDot = Vector3.zero;
    private Vector3 dragPosition = Vector3.zero;
    private Vector3 dragSize = Vector3.zero;
    private string spriteName = string.Empty;
    private string battlePveName;
    private uint nextChapter = 0;
    private uint pveMapID = 0;
    private int pveLevelType = 0;
    private int worldMapIndex = 0;
    private List<int> openCondition = new List<int>();
    private List<int> openConditionFactor = new List<int>();
    private float cameraHight = 0.0f;
    private float cameraDistance = 0.0f;
    private Vector3 cameraInitRotation = Vector3.zero;
    private Vector3 cameraStayRotation = Vector3.zero;

    public uint GetPVEIndex()
    {
        return GetUInt32(ref pveIndex, list[0]);
    }
    /// <summary>
    /// The normal, difficulty and hell battle IDs sit in entries 1, 2 and 3. GetPveLoader matches a
    /// map ID against all three, and GetPveLoaderIndex turns the match into 0, 1 or 2.
    /// </summary>
    public uint GetNormalID()
    {
        return GetUInt32(ref normalBattleID, list[1]);
    }
    public uint GetDifficultyID()
    {
        return GetUInt32(ref difficultyBattleID, list[2]);
    }
    public uint GetHellID()
    {
        return GetUInt32(ref hellBattleID, list[3]);
    }
    public List<uint> GetUnlockList()
    {
        // The list parsed from entry 4 is stored back into unlockList. GetNextMapID uses only its
        // first element, as the key of the next stage.
        unlockList = TransStrToUintList(unlockList, list[4], '$');
        return unlockList;
    }
    public Vector3 GetAnchorDot()
    {
        return TransToVector3(ref anchorDot, list[5], '~');
    }
    public uint GetChapter()
    {
        return GetUInt32(ref currentChapter, list[6]);
    }
    public Vector3 GetBattlePveDot()
    {
        return TransToVector3(ref battlePveDot, list[7], '~');
    }
    public Vector3 GetDragCenter()
    {
        return TransToVector3(ref dragPosition, list[8], '~');
    }
    public Vector3 DragSize()
    {
        return TransToVector3(ref dragSize, list[9], '~');
    }
    public string GetSpritename()
    {
        return GetString(ref spriteName, list[10]);
    }
    public string GetBattlePveName()
    {
        return GetString(ref battlePveName, list[11]);
    }
    public uint NextChapter()
    {
        return GetUInt32(ref nextChapter, list[12]);
    }
    public uint PveMapID()
    {
        return GetUInt32(ref pveMapID, list[13]);
    }
    /// <summary>
    /// Entry 14 is read as an int and cast to ePveLevelType. GetMaxPveID uses it to skip WorldBoss
    /// rows.
    /// </summary>
    public ePveLevelType PevLevelType()
    {
        return (ePveLevelType)GetInt32(ref pveLevelType, list[14]);
    }
    public int WorldMapIndex()
    {
        return GetInt32(ref worldMapIndex, list[15]);
    }
    public List<int> OpenCondition()
    {
        return TransStrToIntList(openCondition, list[16], '$');
    }
    public List<int> OpenConditionFactor()
    {
        return TransStrToIntList(openConditionFactor, list[17], '$');
    }
    public float CameraHight()
    {
        return GetSingle(ref cameraHight, list[18]);
    }
    public float CameraDistance()
    {
        return GetSingle(ref cameraDistance, list[19]);
    }
    public Vector3 CameraInitRotation()
    {
        return TransToVector3(ref cameraInitRotation, list[20], '~');
    }
    public Vector3 CameraStayRotation()
    {
        return TransToVector3(ref cameraStayRotation, list[21], '~');
    }

    /// <summary>
    /// Collects every row whose chapter is at or below uChapter, so chapter 3 also returns the rows
    /// of chapters 1 and 2. The result is a new dictionary keyed as in the table, and it is empty
    /// when no row qualifies.
    /// </summary>
    public static Dictionary<uint, CBattlePVELoader> GetChapterPve(uint uChapter)
    {
        Dictionary<uint, CBattlePVELoader> pveDict = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetDict();
        Dictionary<uint, CBattlePVELoader> chapterDict = new Dictionary<uint, CBattlePVELoader>();
        chapterDict.Clear();
        foreach (KeyValuePair<uint, CBattlePVELoader> pair in pveDict)
        {
            if (pair.Value.GetChapter() <= uChapter)
            {
                chapterDict.Add(pair.Key, pair.Value);
            }
        }
        return chapterDict;
    }
    /// <summary>
    /// Returns the first row, in enumeration order, whose normal, hell or difficulty ID equals
    /// mapid.
    /// </summary>
    public static CBattlePVELoader GetPveLoader(uint mapid)
    {
        Dictionary<uint, CBattlePVELoader> pveDict = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetDict();
        CBattlePVELoader loader = new CBattlePVELoader();
        foreach (KeyValuePair<uint, CBattlePVELoader> pair in pveDict)
        {
            if (pair.Value.GetNormalID() == mapid || pair.Value.GetHellID() == mapid || pair.Value.GetDifficultyID() == mapid)
            {
                loader = pair.Value;
                break;
            }
        }
        return loader;
    }
    /// <summary>
    /// Maps mapid to its slot in its row: 0 for the normal ID, 1 for difficulty, 2 for hell. Within
    /// a row the normal ID is tested first. An ID found in no row also yields 0, the same as a
    /// normal match.
    /// </summary>
    public static uint GetPveLoaderIndex(uint mapid)
    {
        uint index = 0;
        Dictionary<uint, CBattlePVELoader> pveDict = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetDict();
        foreach (KeyValuePair<uint, CBattlePVELoader> pair in pveDict)
        {
            if (pair.Value.GetNormalID() == mapid)
            {
                index = 0;
                return index;
            }
            if (pair.Value.GetDifficultyID() == mapid)
            {
                index = 1;
                return index;
            }
            if (pair.Value.GetHellID() == mapid)
            {
                index = 2;
                return index;
            }
        }
        return index;
    }
    /// <summary>
    /// Returns the stars earned in chapter and, through allStar, the stars available, at 9 per
    /// stage in the chapter, so 4 stages give allStar 36. A null table leaves allStar 0, and a null
    /// battle info list makes the result 0.
    /// </summary>
    public static int GetChapterStar(uint chapter, ref int allStar)
    {
        Dictionary<uint, CBattlePVELoader> pveDict = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetDict();
        List<sBattleInfo> battleInfoList = SingletonObject<CPlayer>.GetInst().GetBattleInfoList();
        List<uint> pveIndexList = new List<uint>();
        int star = 0;
        allStar = 0;
        if (pveDict != null)
        {
            foreach (KeyValuePair<uint, CBattlePVELoader> pair in pveDict)
            {
                if (pair.Value.GetChapter() == chapter)
                {
                    pveIndexList.Add(pair.Value.GetPVEIndex());
                    allStar += 9;
                }
            }
        }
        if (battleInfoList != null)
        {
            for (int i = 0; i < pveIndexList.Count; i++)
            {
                for (int j = 0; j < battleInfoList.Count; j++)
                {
                    if (pveIndexList[i] == battleInfoList[j].uiKey)
                    {
                        string binary = MyConvert_Convert.ToErJin((int)battleInfoList[j].uiValue).ToString();
                        // Left-pads the string from ToErJin with zeros and keeps its last nine
                        // characters: "101" becomes "000000101", and a longer string keeps only
                        // its rightmost nine.
                        string bits = ("000000000" + binary).Substring(binary.Length, 9);
                        // Each '1' among the nine characters adds one star, so "000000101" adds 2.
                        for (int k = 0; k < 9; k++)
                        {
                            if (bits.Substring(k, 1) == "1")
                            {
                                star++;
                            }
                        }
                    }
                }
            }
        }
        return star;
    }
    /// <summary>
    /// Returns the drag size of the first row in chapter and writes that row's drag center to
    /// center. Both stay Vector3.zero when no row belongs to the chapter.
    /// </summary>
    public static Vector3 GetChapterBounds(uint chapter, ref Vector3 center)
    {
        Dictionary<uint, CBattlePVELoader> pveDict = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetDict();
        center = Vector3.zero;
        Vector3 size = Vector3.zero;
        foreach (KeyValuePair<uint, CBattlePVELoader> pair in pveDict)
        {
            if (pair.Value.GetChapter() == chapter)
            {
                center = pair.Value.GetDragCenter();
                size = pair.Value.DragSize();
                break;
            }
        }
        return size;
    }
    /// <summary>
    /// Sets min to the first and max to the last matching key in enumeration order. With no match,
    /// min is 0 and max keeps the caller's value. A matching key of 0 leaves min at 0 until a later
    /// match replaces it.
    /// </summary>
    public static void GetChapterExtent(uint chapter, ref uint min, ref uint max)
    {
        Dictionary<uint, CBattlePVELoader> pveDict = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetDict();
        min = 0;
        foreach (KeyValuePair<uint, CBattlePVELoader> pair in pveDict)
        {
            if (pair.Value.GetChapter() == chapter)
            {
                if (min == 0)
                {
                    min = pair.Key;
                }
                max = pair.Key;
            }
        }
    }
    /// <summary>
    /// Returns the anchor dot of the first row whose PveMapID equals ChapterMapID, or Vector3.zero
    /// if none does. GetChapterCameraRot runs the same search for the initial camera rotation.
    /// </summary>
    public static Vector3 GetChapterCameraPos(uint ChapterMapID)
    {
        Dictionary<uint, CBattlePVELoader> pveDict = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetDict();
        Vector3 pos = Vector3.zero;
        foreach (KeyValuePair<uint, CBattlePVELoader> pair in pveDict)
        {
            if (pair.Value.PveMapID() == ChapterMapID)
            {
                pos = pair.Value.GetAnchorDot();
                break;
            }
        }
        return pos;
    }
    public static Vector3 GetChapterCameraRot(uint ChapterMapID)
    {
        Dictionary<uint, CBattlePVELoader> pveDict = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetDict();
        Vector3 rot = Vector3.zero;
        foreach (KeyValuePair<uint, CBattlePVELoader> pair in pveDict)
        {
            if (pair.Value.PveMapID() == ChapterMapID)
            {
                rot = pair.Value.CameraInitRotation();
                break;
            }
        }
        return rot;
    }
    /// <summary>
    /// Walks unLockList in order and returns the first ID whose row exists and isn't WorldBoss. IDs
    /// with no row are skipped. It returns 0 when nothing qualifies or the list is empty.
    /// </summary>
    public static uint GetMaxPveID(List<uint> unLockList)
    {
        for (int i = 0; i < unLockList.Count; i++)
        {
            CBattlePVELoader loader = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(unLockList[i]);
            if (loader == null)
            {
                continue;
            }
            if (loader.PevLevelType() != ePveLevelType.WorldBoss)
            {
                return unLockList[i];
            }
        }
        return 0;
    }
    /// <summary>
    /// Chooses which map of the stage after mapID to offer, from the player's current star value
    /// for that stage.
    /// </summary>
    public static uint GetNextMapID(uint mapID)
    {
        CBattlePVELoader loader = GetPveLoader(mapID);
        uint nextMapID = 0;
        // An unmatched ID yields a blank loader that is not in the table; it and an empty unlock list give 0.
        if (loader != null && SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetDict().ContainsValue(loader)
            && loader.GetUnlockList().Count > 0 && loader.GetUnlockList()[0] != 1 && loader.GetUnlockList()[0] != 0)
        {
            // The first unlock entry of mapID's row is the key of the next stage. The checks above
            // keep that key away from 0 and 1.
            CBattlePVELoader nextLoader = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(loader.GetUnlockList()[0]);
            if (nextLoader != null)
            {
                // Star 0 picks the next row's normal ID, 1 its difficulty ID, and 2 or more its
                // hell ID. For example, star 1 returns nextLoader.GetDifficultyID().
                uint star = SingletonObject<CPlayer>.GetInst().GetCurBattleStar(nextLoader.GetKey());
                if (star == 0)
                {
                    nextMapID = nextLoader.GetNormalID();
                }
                else if (star == 1)
                {
                    nextMapID = nextLoader.GetDifficultyID();
                }
                else if (star >= 2)
                {
                    nextMapID = nextLoader.GetHellID();
                }
            }
        }
        return nextMapID;
    }
    /// <summary>
    /// Returns the key of the first row in uChapter in enumeration order, or 100101 when the
    /// chapter has no rows.
    /// </summary>
    public static uint GetChapterFirstID(uint uChapter)
    {
        Dictionary<uint, CBattlePVELoader> pveDict = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetDict();
        uint firstID = 100101;
        foreach (KeyValuePair<uint, CBattlePVELoader> pair in pveDict)
        {
            if (pair.Value.GetChapter() == uChapter)
            {
                firstID = pair.Key;
                break;
            }
        }
        return firstID;
    }
    /// <summary>
    /// Same scan as GetChapterFirstID, but it keeps the last matching key; it also falls back to
    /// 100101.
    /// </summary>
    public static uint GetChapterLastID(uint uChapter)
    {
        Dictionary<uint, CBattlePVELoader> pveDict = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetDict();
        uint lastID = 100101;
        foreach (KeyValuePair<uint, CBattlePVELoader> pair in pveDict)
        {
            if (pair.Value.GetChapter() == uChapter)
            {
                lastID = pair.Key;
            }
        }
        return lastID;
    }
}
