/*
 * Builds one opponent card in ArenaMediator's player card list and loads that opponent's 3D model.
 * The constructor fills an EnemyInfoData on the card, either from a generated ArenaNpcManager when
 * uiPlayerID is 1000 or from the server's CArenaBasicInfo. It then sets the labels, registers the
 * data with the mediator and attaches an ArenaUpdateComponent that tracks the born position with
 * the world camera. Model loading is chained: the body loads from the equipment path, its callback
 * loads the animator and weapons, and each weapon callback attaches to a bone. A click checks
 * ranking, remaining tries, cooldown and self-selection before opening ArenaReadyMediator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class ArenaPlayerCardComponent
{
    private Vector3[] m_rankVecs = new Vector3[] 
    {
        new Vector3( -70f , -241f, 0f ),
        new Vector3( -100f , -241f, 0f ),
        new Vector3( -135f , -241f, 0f ),
        new Vector3( -160f , -241f, 0f ),
        new Vector3( -188f , -241f, 0f ),
        new Vector3( -221f , -241f, 0f )
    };

    private ArenaMediator marenaMediator;

    private CLabel m_labName;

    private CLabel m_labGS;

    private CLabel m_labPaiming;

    private CSprite m_spFrame;

    private CButton m_btnSelectCard;

    public CPanel panel = null;

    /// <summary>
    /// Lives as a component on the card's GameObject, so the data travels with the UI element and
    /// is shared with the mediator's enemyInfoDatas.
    /// </summary>
    private EnemyInfoData menemyInfoData;

    private Protocol.CArenaBasicInfo marenaBasicInfo;

    public CObject m_enemyObj;
    /// <summary>
    /// Set when the body model finishes loading. The animator and weapon callbacks return early or
    /// discard their result while it is null.
    /// </summary>
    private Transform m_myTrans = null;

    /// <summary>
    /// Set in InitAvatarModel only when the job is non-zero, and read in LoadAvatarCompleted for
    /// the animator path.
    /// </summary>
    private CPlayerLoader m_pPlayerLoader = null;

    public CObject m_pLeftWeaponObject = null;
    public CObject m_pRightWeaponObject = null;
    protected CAnimator m_pAnimator = null;

    /// <summary>
    /// The world position where the model is born; the ArenaUpdateComponent follows the same
    /// position.
    /// </summary>
    private Vector3 bornPos;

    /// <summary>
    /// Parent transform for the loaded body model.
    /// </summary>
    private GameObject m_pPartObj;

    private ArenaUpdateComponent arenaUpdatePos;

    /// <summary>
    /// Copied from uiNum and used by the click check; it stays 0 when the constructor receives null
    /// arena info.
    /// </summary>
    private uint m_rank;

    public ArenaPlayerCardComponent(ArenaMediator mediator, Protocol.CArenaBasicInfo arenainfo, Vector3 bron, GameObject partTran, eArenaSelectType arenaselecttype)
    {
        this.marenaMediator = mediator;

        this.marenaBasicInfo = arenainfo;

        this.m_pPartObj = partTran;

        bornPos = bron;

        panel = this.marenaMediator.cDynamicPlayerCardComponent.AddItem("component_matchcard", true);

        m_labName = (CLabel)panel.GetElementBase("(Label)playername");

        m_labGS = (CLabel)panel.GetElementBase("(Label)playergsvalue");

        m_labPaiming = (CLabel)panel.GetElementBase("(Label)paiming");

        m_spFrame = (CSprite)panel.GetElementBase("(Sprite)paimingframe");

        m_btnSelectCard = (CButton)panel.GetElementBase("(Button)selectplayer");
        m_btnSelectCard.SetClickDelegate(onSelectCard);

        // Reuses an EnemyInfoData already on the element and adds one only when none exists.
        menemyInfoData = panel.ElementObj.GetComponent<EnemyInfoData>();
        if (menemyInfoData == null)
        {
            menemyInfoData = panel.ElementObj.AddComponent<EnemyInfoData>();
        }
        menemyInfoData.arenaSelectType = arenaselecttype;

        // With null arena info, only the select type is set: the labels stay untouched, nothing is
        // registered with the mediator and InitAvatarModel finds no job or equipment to load.
        if (marenaBasicInfo != null)
        {
            menemyInfoData.uiAccountID = marenaBasicInfo.uiAccountID;
            menemyInfoData.uiPlayerID = marenaBasicInfo.uiPlayerID;
            menemyInfoData.uiNum = marenaBasicInfo.uiNum;

                   if (marenaBasicInfo.uiPlayerID == 1000)
            {
                //NPC
                ArenaNpcManager arenaNpc = new ArenaNpcManager((int)menemyInfoData.uiNum);
                // The NPC is rebuilt locally from the rank in uiNum, so its job, name, gear,
                // skills and card depend only on that rank.
                menemyInfoData.uiJob = arenaNpc.npcJobID;
                menemyInfoData.uiLvl = (ushort)arenaNpc.npcLevel;
                menemyInfoData.uiName = arenaNpc.npcName;
                menemyInfoData.uiWeaponID = arenaNpc.npcWeaponID;
                menemyInfoData.uiEquipID = arenaNpc.npcClothesID;

                menemyInfoData.uiOutPetID = arenaNpc.npcPetID;
                menemyInfoData.uiOutMountID = arenaNpc.npcMountID;

                menemyInfoData.partner = arenaNpc.partner;
                // Assigns the NPC's skill list object itself rather than copying its entries.
                menemyInfoData.uiSkillDataVec = arenaNpc.npcSkillList;

                // The card is stored in encrypted form; uiOutcharacterCard holds what Encrypt
                // returns.
                menemyInfoData.uiOutcharacterCard = arenaNpc.npcCharacterCard.Encrypt();

                menemyInfoData.uiFightCapacity = arenaNpc.npcFightCapacity;
            }
            else
            {
                // Real players get only basic fields here. Their partner is built from the ID
                // alone, and pet, mount, skills and card are not set.
                menemyInfoData.uiJob = marenaBasicInfo.uiJob;
                menemyInfoData.uiLvl = marenaBasicInfo.uiLvl;
                menemyInfoData.uiName = marenaBasicInfo.uiName;
                menemyInfoData.uiFightCapacity = marenaBasicInfo.uiFightCapacity;
                menemyInfoData.uiWeaponID = marenaBasicInfo.uiWeaponID;
                menemyInfoData.uiEquipID = marenaBasicInfo.uiEquipID;
                Protocol.PartnerMsgInfo partnerInfo = new Protocol.PartnerMsgInfo();
                partnerInfo.uiPartnerId = marenaBasicInfo.uiPartnerID;
                PartnerSortItem partner = new PartnerSortItem(partnerInfo);
                menemyInfoData.partner = partner;
            }
            
            this.m_labName.Text = Common.SetPlayerName(menemyInfoData.uiName);
            this.m_labGS.Text = CGUITextLoader.GetText(9999056) + menemyInfoData.uiFightCapacity.ToString();
            m_rank = menemyInfoData.uiNum;
            // Ranks 1 to 3 get a numbered frame sprite, as SetRank shows.
            SetRank(menemyInfoData.uiNum);


            // Adds the data only if the list does not already contain it, so rebuilding a card on
            // the same element does not register it twice.
            if (!this.marenaMediator.enemyInfoDatas.Contains(menemyInfoData))
            {
                marenaMediator.enemyInfoDatas.Add(menemyInfoData);
            }
        }

        arenaUpdatePos = panel.ElementObj.GetComponent<ArenaUpdateComponent>();
        if (arenaUpdatePos == null)
        {
            arenaUpdatePos = panel.ElementObj.AddComponent<ArenaUpdateComponent>();
        }
        // The update component keeps the card tied to this world position through the world
        // camera.
        arenaUpdatePos.npcPos = bron;
        arenaUpdatePos.panel = panel;
        arenaUpdatePos.worldCamera = SingletonObject<CCamera>.GetInst().GetCamera();

        // Starts the asynchronous model load as the last step, after the EnemyInfoData is
        // complete.
        this.InitAvatarModel();




       

    }

    private void SetRank( uint rank  )
    {
        // Ranks 1, 2 and 3 use "paiming01" to "paiming03"; 0 and anything above 3 use the plain
        // "paiming" frame. MakePixelPerfect then resizes the sprite to its new image.
        m_labPaiming.Text = CGUITextLoader.GetText(9999057) + rank.ToString();

        if (rank > 0 && rank < 4 )
        {
            m_spFrame.spriteName = "paiming0" + (rank).ToString();
        }
        else
        {
            m_spFrame.spriteName = "paiming";
        }

        m_spFrame.MakePixelPerfect();
    }


    /// <summary>
    /// Ignores calls without a source button, so only real clicks reach the checks.
    /// </summary>
    private void onSelectCard( CButton source = null )
    {
        if (source == null)
        {
            return;
        }

        // When the player's own ranking is above 51, cards ranked below 4 are refused. A card
        // whose rank is 0 is refused too.
        if ( SingletonObject<ArenaManager>.GetInst().playerRanking > 51 && m_rank < 4)
        {
            string senText = CGUITextLoader.GetText( 9970021 );
            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip( senText, Color.red );
            return;
        }

        if (menemyInfoData != null)
        {
            // Only BattleEnemy cards lead anywhere; other select types do nothing on click.
            if (menemyInfoData.arenaSelectType == eArenaSelectType.BattleEnemy)
            {

                uint remainingNumber = SingletonObject<ArenaManager>.GetInst().remainingNumber;

                // With no tries left, text 9942008 is shown and nothing opens.
                if (remainingNumber == 0)
                {
                    string senText = CGUITextLoader.GetText(9942008);
                    SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(senText, Color.red);
                    return;
                }

                ArenaManager arenamanager = SingletonObject<ArenaManager>.GetInst();
                if (arenamanager.remainingNumber != 0)
                {
                    // A non-zero cdTime shows text 9941030 instead of opening.
                    if (arenamanager.cdTime == 0)
                    {

                        // Refuses a card whose player ID equals the local player's.
                        if (menemyInfoData.uiPlayerID == SingletonObject<CPlayer>.GetInst().GetPlayerInfo().uiPlayerId)
                        {
                            string senText = CGUITextLoader.GetText(9941046);
                            SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(senText, Color.red);
                            return;
                        }
                        ArenaReadyMediator readyMediator = SingletonObject<ArenaReadyMediator>.GetInst();

                        // Opens only when the ready window is not already open. It disables
                        // EasyTouch on ArenaMediator and hands over both the raw arena info and
                        // the filled EnemyInfoData.
                        if (!readyMediator.IsOpen)
                        {
                            SingletonObject<ArenaMediator>.GetInst().SetEasyTouchEnable(false);
                            readyMediator.arenaBasicInfo = marenaBasicInfo;
                            readyMediator.enemyInfoData = menemyInfoData;
                            readyMediator.Open();
                        }
                    }
                    else
                    {
                        string s = CGUITextLoader.GetText(9941030);
                        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(s, Color.red);
                    }
                }
                else
                {
                    string s = CGUITextLoader.GetText(9941031);
                    SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(s, Color.red);
                }
            }
        }
    }

    #region 初始化模型
    /// <summary>
    /// Needs a non-zero equipment ID with a static entry whose first path is not "0". Otherwise no
    /// model is created and no loader callback runs.
    /// </summary>
    public void InitAvatarModel()
    {
        if (menemyInfoData != null)
        {
            if ( menemyInfoData.uiJob != 0)
            {
                m_pPlayerLoader = SingletonObject<CStaticDownload<CPlayerLoader>>.GetInst().GetStaticInfo(menemyInfoData.uiJob);
            }

            if (menemyInfoData.uiEquipID != 0)
            {
                CEquipLoader equipLoader = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(menemyInfoData.uiEquipID);
                if (equipLoader != null)
                {
                    List<string> outPath = equipLoader.GetPath(); 
                    if (outPath.Count > 0)
                    {
                        if (outPath[0] != "0")
                        {
                            m_enemyObj = new CObject(outPath[0]);
                            m_enemyObj.Layer = DEFINE.HOMEAVATAR_LAYER;
                            // Names the model "<playerID>//<name>".
                            m_enemyObj.Name = this.menemyInfoData.uiPlayerID.ToString() + "//" + this.menemyInfoData.uiName;
                            // LoadAvatarCompleted runs when the object has loaded and continues
                            // the chain with the animator and weapons.
                            m_enemyObj.CallBack = LoadAvatarCompleted;
                            m_enemyObj.IsMemoryFactory = true;
                            m_enemyObj.ObjectType = eObjectType.HomeAvatar;
                            m_enemyObj.BornPosition = bornPos;
                            m_enemyObj.LoadObject();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parents the model under the card's part object at scale 1.2 and disables any
    /// CharacterController. It then starts the animator load and one weapon load for each non-"0"
    /// path, and applies the toon outline to skinned meshes. It reads m_pPlayerLoader, so a job of
    /// 0 leaves nothing to read.
    /// </summary>
    private void LoadAvatarCompleted(GameObject o, params object[] args)
    {
        this.m_myTrans = o.transform;
        this.m_myTrans.transform.parent = m_pPartObj.transform;
        this.m_myTrans.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        CharacterController cha = o.GetComponent<CharacterController>();
        if (cha != null)
        {
            cha.enabled = false;
        }

        string str = this.m_pPlayerLoader.GetAmimatorPath();

        LoadHelp.LoadObject(string.Empty, str, ThreadPriority.Normal, this.LoadAnimatorCtrl, false, true);

        CEquipLoader weaponLoader = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(menemyInfoData.uiWeaponID);
        if (weaponLoader != null)
        {
            List<string> weaponPath = weaponLoader.GetPath();
            // Path index 0 is the left weapon and index 1 the right, so the weapon entry needs at
            // least two paths.
            if (!weaponPath[0].Equals("0"))
            {
                this.m_pLeftWeaponObject = new CObject(weaponPath[0]);
                this.m_pLeftWeaponObject.CallBack = LoadLeftWeaponCompleted;
                this.m_pLeftWeaponObject.IsMemoryFactory = true;
                this.m_pLeftWeaponObject.ObjectType = eObjectType.Weapon;
                this.m_pLeftWeaponObject.LoadObject();
            }

            if (!weaponPath[1].Equals("0"))
            {
                this.m_pRightWeaponObject = new CObject(weaponPath[1]);
                this.m_pRightWeaponObject.CallBack = LoadRightWeaponCompleted;
                this.m_pRightWeaponObject.IsMemoryFactory = true;
                this.m_pRightWeaponObject.ObjectType = eObjectType.Weapon;
                this.m_pRightWeaponObject.LoadObject();
            }
        }
        DynamicShader.SetMaterialToToonOutline(o, eNpcRenderType.SkinMeshRender);
    }

    /// <summary>
    /// Attaches the left weapon to bone Bip01_Prop2 with a reset local transform so it sits on the
    /// bone origin. Without a body transform it destroys the weapon with Memory type.
    /// </summary>
    private void LoadLeftWeaponCompleted(GameObject o, params object[] args)
    {
        if (this.m_myTrans == null)
        {
            this.m_pLeftWeaponObject.DestroyGameObject(eObjectDestroyType.Memory);
            return;
        }

        o.transform.parent = Common.GetBone(this.m_myTrans, "Bip01_Prop2");
        o.transform.localPosition = Vector3.zero;
        o.transform.localRotation = Quaternion.identity;
        o.transform.localScale = Vector3.one;
        DynamicShader.SetMaterialToToonOutline(o, eNpcRenderType.MeshRender);
    }

    /// <summary>
    /// Same as the left weapon, but attached to bone Bip01_Prop1.
    /// </summary>
    private void LoadRightWeaponCompleted(GameObject o, params object[] args)
    {
        if (this.m_myTrans == null)
        {
            this.m_pRightWeaponObject.DestroyGameObject(eObjectDestroyType.Memory);
            return;
        }

        o.transform.parent = Common.GetBone(this.m_myTrans, "Bip01_Prop1");
        o.transform.localPosition = Vector3.zero;
        o.transform.localRotation = Quaternion.identity;
        o.transform.localScale = Vector3.one;
        DynamicShader.SetMaterialToToonOutline(o, eNpcRenderType.MeshRender);
    }

    /// <summary>
    /// Copies the controller and avatar from the loaded source only when the model has no Animator
    /// yet; an existing Animator keeps its own settings. Either way it plays "idle". A source
    /// without an Animator logs an error and stops.
    /// </summary>
    private void LoadAnimatorCtrl( string interim, UnityEngine.Object asset)
    {
        if (null == m_myTrans)
        {
            return;
        }

        GameObject sourceModel = asset as GameObject;

        Animator sourceAnimator = sourceModel.GetComponent<Animator>();
        if (sourceAnimator == null)
        {
            Debug.LogError(" can not find animator source: " + sourceModel.name);
            return;
        }

        Animator curAnimator = m_myTrans.GetComponent<Animator>();
        if (null == curAnimator)
        {
            curAnimator = m_myTrans.gameObject.AddComponent<Animator>();
            curAnimator.runtimeAnimatorController = sourceAnimator.runtimeAnimatorController;
            curAnimator.avatar = sourceAnimator.avatar;
            curAnimator.applyRootMotion = false;
        }
        curAnimator.Play("idle");
    }
    #endregion
}
