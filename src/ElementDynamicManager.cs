/*
 * A singleton that loads a fixed set of UI component prefabs by name and creates copies of them on
 * request. Init starts two loads for each name: the prefab itself, whose completion callback
 * stores the asset in dicPrefab, and a matching config asset that gets no callback and is not
 * stored here. GetPrefabInstance can only find a name after its callback has run. ReleaseResources
 * empties the cache, and Init can be called again to refill it.
 */
using System.Collections.Generic;
using UnityEngine;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class ElementDynamicManager : SingletonObject<ElementDynamicManager>
{
    public ElementDynamicManager()
    {
    }

    /// <summary>
    /// Maps the string passed to LoadComponentComplete to the loaded asset; GetPrefabInstance looks
    /// names up here.
    /// </summary>
    private Dictionary<string, Object> dicPrefab = new Dictionary<string, Object>();

    public void Init()
    {
        // Each name below goes through LoadComponent, so it starts both a prefab load and a config
        // load.
        LoadComponent("component_flyword");

        LoadComponent("component_chatcase");

        LoadComponent("component_ui_fightblood");

        LoadComponent("component_wordtype");

        LoadComponent("component_sever");

        LoadComponent("component_playerinfo");

        LoadComponent("component_battleresultitem");

        LoadComponent("component_skill_icon");

        LoadComponent("component_buddies");

        LoadComponent("component_battlepickgold");

        LoadComponent("severrankcomponent");

        LoadComponent("component_rankplayerinform");

        LoadComponent("component_shopitem");
		
        LoadComponent("component_sevenday");

        LoadComponent("component_buddy");

        LoadComponent("component_arenabattlefield");

        LoadComponent("component_frienditem");

        LoadComponent("component_tuijianfrienditem");

        LoadComponent("component_searchfrienditem");

        LoadComponent("component_yanzhengfrienditem");

        LoadComponent("component_battleifrienditem");

        LoadComponent("component_guanlifrienditem");

        LoadComponent("component_phonenumber");

        LoadComponent("component_relics");

        LoadComponent("component_matchcard");

        LoadComponent("component_gem");

        LoadComponent("FriendMailComponent");

        LoadComponent("SystemMailComponent");

        LoadComponent("(Button)AwardItem");

        LoadComponent("component_arenaawarditem");

        LoadComponent("component_npcname");

        LoadComponent("component_achievements");

        LoadComponent("componet_huodong");

        LoadComponent("componet_vip");

        LoadComponent("component_vipitem");

        LoadComponent("component_diamondgooditem");

        LoadComponent("component_vipitemlibao");

        LoadComponent("component_tiaozhanitem");

        LoadComponent("component_climbingtoweritem");

        LoadComponent("component_climbingtowerawarditem");

        LoadComponent("component_partnerbattleitem");

        LoadComponent("component_taskawarditem");

        LoadComponent("component_publicaward");

        LoadComponent("component_chatinfom");

        LoadComponent("component_chatinfo");

        LoadComponent("component_ui_elitblood");

        LoadComponent("component_ui_bossblood");

        LoadComponent("component_huobanshowskill");

        LoadComponent("component_levelbuttonpublic");

        LoadComponent("component_levelbuttonelite");

        LoadComponent("component_levelbuttonboss");

        LoadComponent("component_smelt");

        LoadComponent("component_ronglian");

        LoadComponent("component_activitys");

        LoadComponent("component_payactivity");

        LoadComponent("component_boxcard");

        LoadComponent("component_duihuancard");

        LoadComponent("(Button)componentpvpshopitem");

        LoadComponent("(Button)componentclimbshopitem");

        LoadComponent("component_boss_icon");

        LoadComponent("component_attactor_icon");

        LoadComponent("component_award_icon");

        LoadComponent("friendhelper");

        LoadComponent("component_moorlevel");

        LoadComponent("component_mooraward");

        LoadComponent("component_golditem");

        LoadComponent("component_buygem");

        LoadComponent("component_cardbook");

        LoadComponent("component_nchatinfo");

        LoadComponent("component_nchatinfom");

        LoadComponent("component_item");

        LoadComponent("FlyIconComponent");

        LoadComponent("component_selectpartner");

        LoadComponent("component_gsupitem");

        LoadComponent("equiplistcard");

        LoadComponent("component_convoyinfo");

        LoadComponent("component_partner");

        LoadComponent("component_qyitem");

        LoadComponent("component_spitem");

        LoadComponent("EquipIcon");

        LoadComponent("component_dayitem");

        LoadComponent("component_leijiItem");

        LoadComponent("componet_soulskin");

        LoadComponent("component_union");

        LoadComponent("component_ghcyitem");

        LoadComponent("component_ghsqitem");

        LoadComponent("component_ghdhitem");

        LoadComponent("component_ghskill");
        // Names are used as given; each must be unique, because a repeated name is rejected when
        // its load completes.
        LoadComponent("component_ghhditem");

        LoadComponent("component_awarditem");

        LoadComponent("component_magictowerlevel");

        LoadComponent("component_meiriaward");

        LoadComponent("component_magictowertag");

        LoadComponent("component_xieliitem");
    }

    private void LoadComponent(string name)
    {
        // Only the prefab path is lowercased; the config path is passed exactly as
        // UITool.GetConfigRelativePath returns it.
        string resourcePath = UITool.GetComponentRelativePath(name);
        resourcePath = resourcePath.ToLower();
        // The component name is passed together with LoadComponentComplete as the callback, which
        // receives a string and the loaded asset.
        LoadHelp.LoadObject(name, resourcePath, ThreadPriority.Normal, LoadComponentComplete, false, false);
        // Loaded with an empty name and a null callback, so nothing is added to dicPrefab for the
        // config.
        LoadHelp.LoadObject(string.Empty, UITool.GetConfigRelativePath(name), ThreadPriority.Normal, null, false, true);
    }

    private void LoadComponentComplete(string interim, Object asset)
    {
        // On a duplicate key, an error is logged and the first asset is kept.
        if (dicPrefab.ContainsKey(interim))
        {
            MyLog.LogError("ElementDynamicManager ElementDynamic name same error: " + interim);
            return;
        }
        dicPrefab.Add(interim, asset);
    }

    public GameObject GetPrefabInstance(string name)
    {
        // An unknown name returns a new empty GameObject instead of null, so callers always
        // receive a usable object.
        if (!dicPrefab.ContainsKey(name))
        {
            MyLog.LogError("ElementDynamicManager ElementDynamic not exist");
            return new GameObject();
        }
        // Instantiate appends "(Clone)" to the name, and renaming the copy back to the key keeps
        // the name lookups that callers use.
        GameObject go = (GameObject)GameObject.Instantiate(dicPrefab[name]);
        go.name = name;
        return go;
    }

    public void ReleaseResources()
    {
        // Only drops the references; instances created earlier are untouched, and later lookups
        // fail until Init runs again.
        dicPrefab.Clear();
    }
}
