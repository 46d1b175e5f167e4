/*
 * Builds two lookup tables at startup and drives the first download of game assets from them. Init
 * maps static data bundle file names to eStaticDataType values and panel names to their mediator
 * singletons; it has to run before StartDownLoad or PreloadConfig, which otherwise walk empty
 * tables. StartDownLoad requests every static bundle with LoadStaticDataCompleted as the callback,
 * and that callback sends each bundle's content to the CStaticDownload loader for its type. It
 * also requests every panel and registers the panel's mediator with UIManager. The panel table
 * stays live afterwards: AddDownDict extends it, GetBaseMediator and GetPanelDict read it, and
 * ReleaseResources clears only the static table.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The xLua attributes mark this class for Lua hotfix patching in stateless mode and expose it to
/// Lua with GenFlag.No.
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class ResourceManager : SingletonObject<ResourceManager>
{
    /// <summary>
    /// Maps a static data bundle file name to the data type that selects its loader in
    /// LoadStaticDataCompleted. Each key is also the last segment of its load path under
    /// resources/staticdata/. The default string comparer is ordinal and case-sensitive, so the
    /// name that comes back to the callback must match a key exactly.
    /// </summary>
    private Dictionary<string, eStaticDataType> m_StaticDict = new Dictionary<string, eStaticDataType>();
    /// <summary>
    /// Maps a panel name to the mediator singleton that drives it. StartDownLoad copies each key
    /// into the mediator's PanelName and builds the panel's load path from it. PreloadConfig builds
    /// config paths from the same keys, so a key is the panel's asset name and not just a label.
    /// </summary>
    private Dictionary<string, BaseMediator> m_panelDownDict = new Dictionary<string, BaseMediator>();

    /// <summary>
    /// Both tables start empty and are filled only by Init, so constructing the singleton issues no
    /// load requests.
    /// </summary>
    public ResourceManager()
    {
    }

    /// <summary>
    /// Fills both tables. Dictionary.Add throws ArgumentException on a key that is already present,
    /// so Init must run once per instance. ReleaseResources clears only m_StaticDict, and an
    /// earlier AddDownDict call with one of the panel names below would make the matching Add
    /// throw.
    /// </summary>
    public void Init()
    {
        // Every bundle name added here has a matching case in the switch in
        // LoadStaticDataCompleted. A new entry needs both: without a case, its bundle still
        // downloads, but the switch has no default and the content reaches no loader.
        m_StaticDict.Add("guitext.unity3d", eStaticDataType.STATICDATA_GUITEXT);
        m_StaticDict.Add("sound.unity3d", eStaticDataType.STATICDATA_SOUND);
        m_StaticDict.Add("pixiemodelres.unity3d", eStaticDataType.STATICDATA_PARTICLE);
        m_StaticDict.Add("panel.unity3d", eStaticDataType.STATICDATA_PANEL);
        m_StaticDict.Add("playerconfig.unity3d", eStaticDataType.STATICDATA_PLAYERCONFIG);
        m_StaticDict.Add("map.unity3d", eStaticDataType.STATICDATA_MAP);
        m_StaticDict.Add("mapinfo.unity3d", eStaticDataType.STATICDATA_MAPINFO);
        m_StaticDict.Add("player.unity3d", eStaticDataType.STATICDATA_PLAYER);
        m_StaticDict.Add("monstermodel.unity3d", eStaticDataType.STATICDATA_MONSTEMODEL);
        m_StaticDict.Add("monster.unity3d", eStaticDataType.STATICDATA_MONSTER);
        m_StaticDict.Add("item.unity3d", eStaticDataType.STATICDATA_ITEM);
        m_StaticDict.Add("pet.unity3d", eStaticDataType.STATICDATA_PET);
        m_StaticDict.Add("skill.unity3d", eStaticDataType.STATICDATA_SKILL);
        m_StaticDict.Add("action.unity3d", eStaticDataType.STATICDATA_ACTION);
        m_StaticDict.Add("buff.unity3d", eStaticDataType.STATICDATA_BUFF);
        m_StaticDict.Add("attribute.unity3d", eStaticDataType.STATICDATA_ATTR);
        m_StaticDict.Add("aibase.unity3d", eStaticDataType.STATICDATA_BASEAI);
        m_StaticDict.Add("aiex.unity3d", eStaticDataType.STATICDATA_EXTRAAI);
        m_StaticDict.Add("camera.unity3d", eStaticDataType.STATICDATA_CAMERA);
        m_StaticDict.Add("chapterawards.unity3d", eStaticDataType.STATIC_CHAPTERREWARD);
        m_StaticDict.Add("dropitem.unity3d", eStaticDataType.STATICDATA_DROPITEM);
        m_StaticDict.Add("script.unity3d", eStaticDataType.STATICDATA_SCRIPT);
        m_StaticDict.Add("equip.unity3d", eStaticDataType.STATICDATA_EQUIP);
        m_StaticDict.Add("tech.unity3d", eStaticDataType.STATICDATA_TECH);
        m_StaticDict.Add("soul.unity3d", eStaticDataType.STATICDATA_SOUL);
        m_StaticDict.Add("synthesis.unity3d", eStaticDataType.STATICDATA_SYNTHESIS);
        m_StaticDict.Add("partner.unity3d", eStaticDataType.STATICDATA_PARTNER);
        m_StaticDict.Add("skillup.unity3d", eStaticDataType.STATICDATA_SKILLUP);
        m_StaticDict.Add("homenpc.unity3d", eStaticDataType.STATICDATA_NPC);
        m_StaticDict.Add("quest.unity3d", eStaticDataType.STATICDATA_QUEST);
        m_StaticDict.Add("levelup.unity3d", eStaticDataType.STATICDATA_LEVELUP);
        m_StaticDict.Add("tips.unity3d", eStaticDataType.STATICDATA_TIPS);
        m_StaticDict.Add("shop.unity3d", eStaticDataType.STATICDATA_SHOP);
        m_StaticDict.Add("battlepve.unity3d", eStaticDataType.STATICDATA_BATTLEPVE);
        m_StaticDict.Add("gamestory.unity3d", eStaticDataType.STATICDATA_GAMESTORY);
        m_StaticDict.Add("dialogue.unity3d", eStaticDataType.STATICDATA_GAMESTORY_TALK);
        m_StaticDict.Add("aura.unity3d", eStaticDataType.STATICDATA_AURA);
        m_StaticDict.Add("award.unity3d", eStaticDataType.STATICDATA_ARENAAWARD);
        m_StaticDict.Add("relice.unity3d", eStaticDataType.STATICDATA_RELICE);
        m_StaticDict.Add("mechanism.unity3d", eStaticDataType.STATICDATA_MECHANISM);
        m_StaticDict.Add("randomname.unity3d", eStaticDataType.STATICDATA_RANDOM_NAME);
        m_StaticDict.Add("achieve.unity3d", eStaticDataType.STATIC_ACHIEVE);
        m_StaticDict.Add("activities.unity3d", eStaticDataType.STATIC_ACTIVITY);
        m_StaticDict.Add("activitiebase.unity3d", eStaticDataType.STATIC_ACTIVITYBASE);
        m_StaticDict.Add("tempactivities.unity3d", eStaticDataType.STATIC_TEMPACTIVITY);
        m_StaticDict.Add("tempactivitiebase.unity3d", eStaticDataType.STATIC_TEMPACTIVITYBASE);
        m_StaticDict.Add("goal.unity3d", eStaticDataType.STATIC_GOAL);
        m_StaticDict.Add("uieffect.unity3d", eStaticDataType.STATIC_UIEFFECT);
        m_StaticDict.Add("guid.unity3d", eStaticDataType.STATIC_GAMEGUID);
        m_StaticDict.Add("uiscene.unity3d", eStaticDataType.STATIC_UISCENE);
        m_StaticDict.Add("usual.unity3d", eStaticDataType.STATIC_USUAL);
        m_StaticDict.Add("boss.unity3d", eStaticDataType.STATIC_WORLDBOSS);
        m_StaticDict.Add("sign.unity3d", eStaticDataType.STATIC_SEVEN);
        m_StaticDict.Add("parts.unity3d", eStaticDataType.STATC_PARTS);
        m_StaticDict.Add("convoy.unity3d", eStaticDataType.STATIC_CONVOY);
        m_StaticDict.Add("vip.unity3d", eStaticDataType.STATC_VIP);
        m_StaticDict.Add("pubshop.unity3d", eStaticDataType.STATC_PUBSHOP);
        m_StaticDict.Add("open.unity3d", eStaticDataType.STATC_OPEN);
        m_StaticDict.Add("skinmodel.unity3d", eStaticDataType.STATIC_SKIN);
        m_StaticDict.Add("guildactivity.unity3d", eStaticDataType.STATIC_GUILDACTIVITY);
        m_StaticDict.Add("union.unity3d", eStaticDataType.STATIC_GUILD);

        // Each entry calls GetInst on its mediator's singleton during Init. Those instances
        // therefore exist before StartDownLoad sets their PanelName and passes them to UIManager.
        // GetBaseMediator later hands out the same instance.
        m_panelDownDict.Add("panel_ui_loading_circle", SingletonObject<LoadingCircleMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_worlddesc", SingletonObject<WorldDescMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_choosesever", SingletonObject<ServerListMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_flyword", SingletonObject<FlywordMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_chat_case", SingletonObject<ChatBubbleMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_fightblood", SingletonObject<HpFrameMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_battle", SingletonObject<BattleInfoMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_countdown", SingletonObject<ClimbTowerCountdown>.GetInst());
        m_panelDownDict.Add("panel_ui_sweepcomplete", SingletonObject<ClimbTowerSweepCompleteMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_battleresult", SingletonObject<BattleResultMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_messagebox", SingletonObject<PopFrameMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_skill_name", SingletonObject<BossSkillNameMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_worldmap", SingletonObject<WorldAreaMapMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_playerinfo", SingletonObject<HomeAvatarNameMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_denglu", SingletonObject<SelectRoleMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_nicheng", SingletonObject<NickNameMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_shuxing", SingletonObject<PlayerBaseInforMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_smelt", SingletonObject<SmeltMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_ronglian", SingletonObject<RonglianMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_dragdroproot3d", SingletonObject<DragDropRoot3DMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_skilllearn", SingletonObject<SkillLearnMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_task", SingletonObject<TaskMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_smithy", SingletonObject<SmithyMainMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_pause", SingletonObject<PauseGameMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_huoban", SingletonObject<BuddiesTeamMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_ybevolve", SingletonObject<EvolveBuddiesMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_systip", SingletonObject<HUDTextMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_ranking", SingletonObject<RankMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_friend", SingletonObject<FriendWindowMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_friendoperation", SingletonObject<FriendOperationMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_shop", SingletonObject<ShopDetailsMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_mail", SingletonObject<MailMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_mailpopup", SingletonObject<MailPopupMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_arena", SingletonObject<ArenaMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_arenasettlement", SingletonObject<ArenaResultMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_npcname", SingletonObject<NpcMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_scrollanim", SingletonObject<CardAnimationMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_achievement", SingletonObject<AchieveMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_climbingtower", SingletonObject<ClimbTowerMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_climbtowerbattleresult", SingletonObject<ClimbTowerResultMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_newbieguid", SingletonObject<NewBieGuidMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_levelmap", SingletonObject<BattlePVELevelMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_levelinformation", SingletonObject<BattlePrewarChoseMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_publicaward", SingletonObject<SystemAwardMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_areanpvpshop", SingletonObject<ArenaPVPShopMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_climbtowershop", SingletonObject<ClimbTowerShopMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_escort", SingletonObject<EscortMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_worldbosschoose", SingletonObject<WorldBossEmergeMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_worldbosschoosed", SingletonObject<WorldBossCheckMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_bossresult", SingletonObject<WorldBossBattleResultMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_friendhelp", SingletonObject<BossHelperMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_damagerankaward", SingletonObject<DamageRankAwardMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_moor", SingletonObject<MoorMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_moorresult", SingletonObject<MoorResultMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_fightsweep", SingletonObject<FightSweepMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_levelup", SingletonObject<LevelUpMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_chouka", SingletonObject<ChoukaMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_petnew", SingletonObject<PetNewMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_rankinfo", SingletonObject<RankInfoMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_arenareport", SingletonObject<ArenaReportMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_arenaready", SingletonObject<ArenaReadyMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_publicprompt", SingletonObject<SystemPromptMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_convoy", SingletonObject<ConvoyMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_caiji", SingletonObject<CaijiMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_refreshmache", SingletonObject<MaCheRefreshMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_convoyinfo", SingletonObject<ConvoyInfoMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_refreshcaijidao", SingletonObject<CaijiRefreshMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_yblevelup", SingletonObject<BuddiesLevelUpMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_convoyplunder", SingletonObject<ConvoyPlunderMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_vip", SingletonObject<VIPMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_convoysuccess", SingletonObject<ConvoySuccessMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_homemain", SingletonObject<HomeMainMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_playerinfo_common", SingletonObject<PlayerInfoCommonMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_playerinfo_bg", SingletonObject<PlayerInfoBgMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_baseplayerinfo", SingletonObject<PlayerAttributeMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_showpic", SingletonObject<ShowPicMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_equipmain", SingletonObject<EquipMainMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_relics", SingletonObject<RelicsMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_relicsuplevel", SingletonObject<RelicsUpLevelMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_buygem", SingletonObject<BuyGemMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_shopgold", SingletonObject<GoldShopMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_teaminfo_common", SingletonObject<TeamInfoCommonMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_chatting", SingletonObject<ChattingMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_soul", SingletonObject<SoulMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_pack", SingletonObject<PackMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_iteminfo", SingletonObject<ItemSimpleInfoMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_iteminfodetail", SingletonObject<ItemPopMediator>.GetInst());
        // These two keys begin with an upper-case P. GetBaseMediator lookups are case-sensitive,
        // so callers must use this exact casing, and the panel and config paths are built from the
        // key as written.
        m_panelDownDict.Add("Panel_ui_sevenday", SingletonObject<SevendayMediator>.GetInst());
        m_panelDownDict.Add("Panel_ui_sign", SingletonObject<SIGNMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_friendbattle", SingletonObject<FriendBattleMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_huodong", SingletonObject<HuodongMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_payactivity", SingletonObject<PayActivityMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_choosebuddies", SingletonObject<ChooseBuddiesMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_ads", SingletonObject<ADsMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_gonghui", SingletonObject<UnionMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_createunion", SingletonObject<CreateUnionMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_exchange", SingletonObject<ExchangeMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_exchangeshop", SingletonObject<UnionShopMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_magictower", SingletonObject<MagicTowerMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_unionprotect", SingletonObject<UnionProtectMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_everydayaward", SingletonObject<EveryDayAwardMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_godnessbless", SingletonObject<GoddessBlessingMediator>.GetInst());
        m_panelDownDict.Add("panel_ui_helppartner", SingletonObject<HelpPartnerMediator>.GetInst());
    }

    /// <summary>
    /// Issues every startup load request between StartLoading and EndLoading on CClientInitLoading,
    /// in this order: static bundles, then panels, then the battle guide. If Init has not run, both
    /// loops see empty tables and only the battle guide is requested. Only the static requests
    /// carry a callback; panel requests pass null, so nothing in this class reacts when a panel
    /// arrives.
    /// </summary>
    public void StartDownLoad()
    {
        SingletonObject<CClientInitLoading>.GetInst().StartLoading();
        // Worked example: the key sound.unity3d becomes the path
        // resources/staticdata/sound.unity3d and is also passed as the first argument.
        // LoadStaticDataCompleted looks up its interim parameter in m_StaticDict, so that name
        // must come back unchanged. It then maps to STATICDATA_SOUND, and the content goes to
        // CStaticDownload<CAudioLoader>.
        foreach (KeyValuePair<string, eStaticDataType> staticEntry in m_StaticDict)
        {
            // Static bundles are requested with ThreadPriority.High, while the panels and the
            // battle guide below use Normal. The two trailing flags are false,false here, against
            // true,false for panels.
            LoadHelp.LoadObject(staticEntry.Key, "resources/staticdata/" + staticEntry.Key, UnityEngine.ThreadPriority.High, new LoadDelegate(LoadStaticDataCompleted), false, false);
        }
        // Fetched once before the loop, because every panel's mediator is registered with the same
        // UIManager.
        UIManager uiManager = SingletonObject<UIManager>.GetInst();
        foreach (KeyValuePair<string, BaseMediator> panelEntry in m_panelDownDict)
        {
            // PanelName is set before AddMediator, so the mediator already carries its panel name
            // when UIManager receives it. The dictionary key is the only source of that name.
            panelEntry.Value.PanelName = panelEntry.Key;
            // Unlike the static loop, this request passes an empty first argument and no callback.
            // The path comes from UITool.GetPanelRelativePath applied to the key, for example the
            // key panel_ui_mail, whose mediator is MailMediator.
            LoadHelp.LoadObject(string.Empty, UITool.GetPanelRelativePath(panelEntry.Key), UnityEngine.ThreadPriority.Normal, null, true, false);
            // The mediator is registered right after its request is issued, not when the asset
            // arrives. Its panel can therefore still be loading while the mediator is already in
            // UIManager.
            uiManager.AddMediator(panelEntry.Value);
        }
        // The battle guide has no entry in m_panelDownDict and no mediator. It is requested by its
        // full path with the same arguments as the panel loop.
        string battleGuidePath = "resources/uiresources/panel/battleguide.x";
        LoadHelp.LoadObject(string.Empty, battleGuidePath, UnityEngine.ThreadPriority.Normal, null, true, false);
        // Runs after every request above has been issued. How far those requests have progressed
        // by this point depends on LoadHelp.
        SingletonObject<CClientInitLoading>.GetInst().EndLoading();
    }

    /// <summary>
    /// Requests the config asset for every panel currently in m_panelDownDict, with no callback.
    /// This includes any panel added through AddDownDict. The method only reads the table, so it
    /// can run before or after StartDownLoad; before Init it finds no entries and requests nothing.
    /// </summary>
    public void PreloadConfig()
    {
        foreach (KeyValuePair<string, BaseMediator> panelEntry in m_panelDownDict)
        {
            // Config paths come from UITool.GetConfigRelativePath applied to the same key that
            // StartDownLoad passes to GetPanelRelativePath. Each panel name therefore yields both
            // a panel request and a config request. The trailing flags are false,true here,
            // against true,false for the panel requests.
            LoadHelp.LoadObject(string.Empty, UITool.GetConfigRelativePath(panelEntry.Key), UnityEngine.ThreadPriority.Normal, null, false, true);
        }
    }

    /// <summary>
    /// Completion callback for each static bundle requested by StartDownLoad. interim is looked up
    /// as a bundle name in m_StaticDict, and its mapped type selects which CStaticDownload loader
    /// singleton receives the bundle's content through LoadCompleted.
    /// </summary>
    private void LoadStaticDataCompleted(string interim, UnityEngine.Object asset)
    {
        // The asset arrives as a UnityEngine.Object; each case below reads the bundle's bytes from
        // the FileStreamHolder's content field.
        FileStreamHolder holder = asset as FileStreamHolder;
        // Names that are not in the table are ignored. After ReleaseResources clears m_StaticDict,
        // every later callback returns here, so no loader receives data after a release.
        if (!m_StaticDict.ContainsKey(interim))
        {
            return;
        }
        // Worked example: interim playerconfig.unity3d maps to STATICDATA_PLAYERCONFIG. That case
        // passes the content to CStaticDownload<CPlayerConfig>, the only case whose type argument
        // is not named as a loader.
        eStaticDataType dataType = m_StaticDict[interim];
        // Each case calls GetInst on a different CStaticDownload<T> specialization, so each data
        // type goes to its own singleton. The switch has no default, so a value without a case
        // does nothing.
        switch (dataType)
        {
            case eStaticDataType.STATICDATA_SOUND:
                SingletonObject<CStaticDownload<CAudioLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_PARTICLE:
                SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_MAP:
                SingletonObject<CStaticDownload<CSceneLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_PLAYER:
                SingletonObject<CStaticDownload<CPlayerLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_MONSTER:
                SingletonObject<CStaticDownload<CMonsterLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_MONSTEMODEL:
                SingletonObject<CStaticDownload<CMonsterModelLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_PET:
                SingletonObject<CStaticDownload<CPetLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_ITEM:
                SingletonObject<CStaticDownload<CItemLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_SKILL:
                SingletonObject<CStaticDownload<CSkillLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_ACTION:
                SingletonObject<CStaticDownload<CActionLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_BUFF:
                SingletonObject<CStaticDownload<CBuffLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_ATTR:
                SingletonObject<CStaticDownload<CAttrLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_BASEAI:
                SingletonObject<CStaticDownload<CBaseAILoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_EXTRAAI:
                SingletonObject<CStaticDownload<CExtraAILoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_CAMERA:
                SingletonObject<CStaticDownload<CCameraLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_CHAPTERREWARD:
                SingletonObject<CStaticDownload<CChapterRewardLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_DROPITEM:
                SingletonObject<CStaticDownload<CDropItemLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_GUITEXT:
                SingletonObject<CStaticDownload<CGUITextLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_SCRIPT:
                SingletonObject<CStaticDownload<CScriptLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_PANEL:
                SingletonObject<CStaticDownload<CPanelLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_EQUIP:
                SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATC_PARTS:
                SingletonObject<CStaticDownload<CPartsLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_BATTLEPVE:
                SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_PLAYERCONFIG:
                SingletonObject<CStaticDownload<CPlayerConfig>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_TECH:
                SingletonObject<CStaticDownload<CTechLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_SOUL:
                SingletonObject<CStaticDownload<CSoulsLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_SYNTHESIS:
                SingletonObject<CStaticDownload<CSynthesisLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_SKILLUP:
                SingletonObject<CStaticDownload<CSkillUpLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_GUILDACTIVITY:
                SingletonObject<CStaticDownload<CGuildActivityLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_GUILD:
                SingletonObject<CStaticDownload<CGuildLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_PARTNER:
                SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_GAMESTORY:
                SingletonObject<CStaticDownload<CSceneStoryLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_GAMESTORY_TALK:
                SingletonObject<CStaticDownload<CTalkContentLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_LEVELUP:
                SingletonObject<CStaticDownload<CLevelUpLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_NPC:
                SingletonObject<CStaticDownload<CHomeNPCLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_QUEST:
                SingletonObject<CStaticDownload<CQuestLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_TIPS:
                SingletonObject<CStaticDownload<CTipsLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_AURA:
                SingletonObject<CStaticDownload<CAuraLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_SHOP:
                SingletonObject<CStaticDownload<CShopLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_RELICE:
                SingletonObject<CStaticDownload<CReliceLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_ARENAAWARD:
                SingletonObject<CStaticDownload<CAwardLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_MAPINFO:
                SingletonObject<CStaticDownload<CSceneInfoLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_RANDOM_NAME:
                SingletonObject<CStaticDownload<CNameLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_ACHIEVE:
                SingletonObject<CStaticDownload<CAchieveLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_ACTIVITY:
                SingletonObject<CStaticDownload<CActivitiesLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_TEMPACTIVITY:
                SingletonObject<CStaticDownload<CTempActivitiesLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_TEMPACTIVITYBASE:
                SingletonObject<CStaticDownload<CTempActivityBaseLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_ACTIVITYBASE:
                SingletonObject<CStaticDownload<CActivityBaseLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_GOAL:
                SingletonObject<CStaticDownload<CEverydayTargetLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_UIEFFECT:
                SingletonObject<CStaticDownload<CUIEffectLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_GAMEGUID:
                SingletonObject<CStaticDownload<CGuidLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_UISCENE:
                SingletonObject<CStaticDownload<CUISceneLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATC_PUBSHOP:
                SingletonObject<CStaticDownload<CPubShopLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_USUAL:
                SingletonObject<CStaticDownload<CUsualLoaer>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATC_VIP:
                SingletonObject<CStaticDownload<CVIPLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATICDATA_MECHANISM:
                SingletonObject<CStaticDownload<CMechanismLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_WORLDBOSS:
                SingletonObject<CStaticDownload<CBossInfoLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATC_OPEN:
                SingletonObject<CStaticDownload<COpenLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_CONVOY:
                SingletonObject<CStaticDownload<CConvoyLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_SEVEN:
                SingletonObject<CStaticDownload<CSevenLoader>>.GetInst().LoadCompleted(holder.content);
                break;
            case eStaticDataType.STATIC_SKIN:
                SingletonObject<CStaticDownload<CSkinLoader>>.GetInst().LoadCompleted(holder.content);
                break;
        }
    }

    /// <summary>
    /// Clears the name-to-type table, so LoadStaticDataCompleted ignores any bundle that arrives
    /// afterwards, and a later StartDownLoad would request no static bundles. m_panelDownDict is
    /// left intact, so GetBaseMediator, GetPanelDict and PreloadConfig keep working after a
    /// release.
    /// </summary>
    public void ReleaseResources()
    {
        m_StaticDict.Clear();
        SingletonObject<CStaticDownload<CConvoyLoader>>.GetInst().GetStaticInfo(1u);
    }

    /// <summary>
    /// Adds a mediator for a panel name, or replaces the existing one. Unlike the Add calls in
    /// Init, the indexer overwrites an existing key instead of throwing. An entry added after
    /// StartDownLoad is never requested or registered with UIManager by this class, but
    /// PreloadConfig, GetBaseMediator and GetPanelDict do see it.
    /// </summary>
    public void AddDownDict(string key, BaseMediator mediator)
    {
        m_panelDownDict[key] = mediator;
    }

    /// <summary>
    /// Returns the mediator stored under panelName, or logs an error and returns null. TryGetValue
    /// leaves mediator null when the key is absent, so an absent key and a key stored with a null
    /// value take the same path. A null panelName makes TryGetValue throw ArgumentNullException
    /// instead of logging.
    /// </summary>
    public BaseMediator GetBaseMediator(string panelName)
    {
        BaseMediator mediator = null;
        m_panelDownDict.TryGetValue(panelName, out mediator);
        if (mediator != null)
        {
            return mediator;
        }
        // Callers must handle the null result. For example, panel_ui_MAIL lands here because only
        // panel_ui_mail is stored and matching is case-sensitive.
        Debug.LogError("the " + panelName + " Base Mediator object is null ");
        return null;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy. A caller that adds or removes entries changes what
    /// PreloadConfig, GetBaseMediator and any later StartDownLoad see.
    /// </summary>
    public Dictionary<string, BaseMediator> GetPanelDict()
    {
        return m_panelDownDict;
    }
}
