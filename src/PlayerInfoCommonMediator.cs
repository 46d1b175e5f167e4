/*
 * Drives the player information screen. A tab strip (character, equipment, skill, treasure) opens
 * separate mediator singletons over a 3D UI scene that holds the avatar and a stage. OpenType
 * loads that scene through HomeScene the first time; LoadSceneCallBack marks it loaded and, if no
 * tab change happened meanwhile, StartEffect builds the avatar, opens the window and shows the
 * tabs. Each tab handler uses lastType to close the previous view, replays the dimming quad tween
 * and creates or releases the avatar. Close resets the tab state and leaves the UI scene, so the
 * next OpenType reloads it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;
using XLua;

[Hotfix]
    [LuaCallCSharp]
public class PlayerInfoCommonMediator : BaseMediator
{
    //面板UI
    CButton closeButton;
    
    CCheckbox characterCheckBox;
    CCheckbox equipCheckBox;
    CCheckbox skillCheckBox;
    CCheckbox treasureCheckBox;


    //new图片
    CSprite equipNewTips;
    CSprite equipDeNewTips;
    CSprite skillNewTips;
    CSprite skillDeNewTips;
    CSprite treasureNewTips;
    CSprite treasureDeNewTips;

    /// <summary>
    /// Background mediator, opened with the player's job in Open and closed in Close.
    /// </summary>
    PlayerInfoBgMediator m_picmbgMediator = SingletonObject<PlayerInfoBgMediator>.GetInst();

    PlayerAttributeMediator playerAttribute;
    EquipMainMediator m_emmEquipMediator;
    SkillLearnMediator skillLearnMediator;

    RelicsMediator mRelicsMediator;



    /// <summary>
    /// World position passed to LoadUIScene; the avatar and stage positions below are set close to
    /// it.
    /// </summary>
    public Vector3 mPosition = new Vector3(1000, 3000, 0);

    /// <summary>
    /// Set by LoadSceneCallBack and cleared by Close; while false, OpenType loads the scene instead
    /// of opening the window.
    /// </summary>
    bool sceneComplete = false;

    private Vector3 startPosition = new Vector3(-1.967904f, -0.0639801f, 7.80528f);
    private Vector3 startRotation = new Vector3(0, 48.45506f, 0);
    private Vector3 startScale = new Vector3(1.1f, 1.1f, 1.1f );

    /// <summary>
    /// QuadTween fades the quad from transparent black to black at alpha 60/255 (about 0.24).
    /// </summary>
    private Color quadFColor = new Color(0f, 0f, 0f, 0f);
    private Color quadToColor = new Color(0f, 0f, 0f, 60.0f / 255f);

    /// <summary>
    /// type is the tab asked for by OpenType, lastType the tab now shown and used by every tab
    /// handler, and nextType is written by OpenWindow.
    /// </summary>
    RoleType type = RoleType.CharacterInfo;
    RoleType lastType = RoleType.CharacterInfo;
    RoleType nextType = RoleType.CharacterInfo;
    AvatarLoading avatarLoad = null;
    GameObject stageObject = null;
    GameObject stageObject2 = null;
    GameObject cameraObject = null;
    GameObject Quad = null;
    Camera camera = null;

    GameObject tabGroup = null;

    private CObject m_ParticleObj;
    private CParticleLoader particleInfo;

    private CParticleLoader particleSmokerInfo;

    /// <summary>
    /// Cached new-tip flags. The setters act only on a change, and SetNewTips reapplies all three
    /// on Open because AddEvent hides every tip sprite.
    /// </summary>
    bool newEquipTips = false;
    bool newSkillTips = false;
    bool newTreasureTips = false;

    /// <summary>
    /// Last tab accepted by a handler; a tab refused by OpenManager re-checks this one instead.
    /// </summary>
    private CCheckbox m_LastcheckBox;

    public bool NewEquipTips
    {
        set
        {
            if(newEquipTips != value)
            {
                newEquipTips = value;
                EquipNewTips(newEquipTips);
            }
        }
    }

    public bool NewSkillTips
    {
        set
        {
            if (newSkillTips != value)
            {
                newSkillTips = value;
                SkillNewTips(newSkillTips);
            }
        }
    }

    public bool NewTreasureTips
    {
        set
        {
            if (newTreasureTips != value)
            {
                newTreasureTips = value;
                TreasureNewTips(newTreasureTips);
            }
        }
    }
    /// <summary>
    /// After the base open and the background, a guide can start. The first home guide points at
    /// the equipment tab; otherwise, at player level 3, the second guide points at the skill tab.
    /// </summary>
    public override void Open()
    {
        base.Open();
        m_picmbgMediator.OpenWindow(true, SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerJob);
		SetNewTips();

        if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.FirstHomeMain))
        {
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide
                (
                    new KeyValuePair<GameObject, OnCheckBoxStateChange>(equipCheckBox.ElementObj, OnEquipChange),
                    this,
                    false,
                    false, 
                    1
                );
        }
        else if (SingletonObject<CPlayer>.GetInst().GetHomeAvatarInfo().uiPlayerLevel == 3)
        {
            if (SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.SecondHomeMain))
            {
                SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide
                    (
                        new KeyValuePair<GameObject, OnCheckBoxStateChange>(skillCheckBox.ElementObj, OnSkillChange),
                        this,
                        false,
                        false,
                        1
                    );
            }
        }
    }
	
	/// <summary>
	/// Pairs the close button object with its click handler so other code can drive the close
	/// button directly.
	/// </summary>
	public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
	{
		return new KeyValuePair<GameObject, ClickDelegate> (closeButton.ElementObj, OnCloseClick);
	}
	
    /// <summary>
    /// Elements are looked up by their panel names, and all six tip sprites start hidden. tabGroup
    /// is the shared parent of the tab checkboxes, and the four tab mediators are cached
    /// singletons.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();
        closeButton = panel.GetElementBase("(Button)close") as CButton;

        characterCheckBox = panel.GetElementBase("(Toggle)character") as CCheckbox;
        equipCheckBox = panel.GetElementBase("(Toggle)equip") as CCheckbox;
        skillCheckBox = panel.GetElementBase("(Toggle)skill") as CCheckbox;
        treasureCheckBox = panel.GetElementBase("(Toggle)shengqi") as CCheckbox;

       

        equipNewTips = panel.GetElementBase("(Sprite)equipnewtip") as CSprite;
        equipDeNewTips = panel.GetElementBase("(Sprite)equipdenewtip") as CSprite;

        skillNewTips = panel.GetElementBase("(Sprite)skillnewtip") as CSprite;
        skillDeNewTips = panel.GetElementBase("(Sprite)skilldenewtip") as CSprite;

        treasureNewTips = panel.GetElementBase("(Sprite)shengqinewtip") as CSprite;
        treasureDeNewTips = panel.GetElementBase("(Sprite)shengqidenewtip") as CSprite;
        equipNewTips.SetActive(false);
        equipDeNewTips.SetActive(false);
        skillNewTips.SetActive(false);
        skillDeNewTips.SetActive(false);
        treasureNewTips.SetActive(false);
        treasureDeNewTips.SetActive(false);

        closeButton.SetClickDelegate(OnCloseClick);
        characterCheckBox.SetStateChange(OnCharacterChange);
        equipCheckBox.SetStateChange(OnEquipChange);
        skillCheckBox.SetStateChange(OnSkillChange);
        treasureCheckBox.SetStateChange(OnTreasureChange);

        tabGroup = characterCheckBox.ElementObj.transform.parent.gameObject;

        playerAttribute = SingletonObject<PlayerAttributeMediator>.GetInst();
        m_emmEquipMediator = SingletonObject<EquipMainMediator>.GetInst();
        skillLearnMediator = SingletonObject<SkillLearnMediator>.GetInst();

        mRelicsMediator = SingletonObject<RelicsMediator>.GetInst();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();
    }

    /// <summary>
    /// Checkboxes go back to the character tab before the base close. The type fields and
    /// sceneComplete are reset so the next OpenType starts from a fresh scene load on the character
    /// tab.
    /// </summary>
    public override void Close(CButton source = null)
    {
        characterCheckBox.IsChecked = true;
        equipCheckBox.IsChecked = false;
        skillCheckBox.IsChecked = false;
        base.Close(source);


        m_picmbgMediator.Close(null);

        ReleaseAvatar();
        ReleaceStageEffect();

        SingletonObject<HomeScene>.GetInst().ExitUIScene();

        sceneComplete = false;

        lastType = RoleType.CharacterInfo;
        nextType = RoleType.CharacterInfo;
        type = RoleType.CharacterInfo;
    }

    /// <summary>
    /// The two particle entries are fetched once and kept. The requested type is stored after
    /// either branch, so a scene load still in progress sees it. A character request also prepares
    /// the avatar loader ahead of time.
    /// </summary>
    public void OpenType(RoleType type = RoleType.CharacterInfo)
    {
        if(particleInfo == null)
        {
            particleInfo = CStaticDownload<CParticleLoader>.GetInst().GetStaticInfo(70000104);
        }
        if (particleSmokerInfo == null)
        {
           particleSmokerInfo = CStaticDownload<CParticleLoader>.GetInst().GetStaticInfo(70000107);
        }
        
        
        if (!sceneComplete)
        {
            lastType = RoleType.CharacterInfo;
            nextType = RoleType.CharacterInfo;
            SingletonObject<HomeScene>.GetInst().LoadUIScene(DEFINE.UISCENE_CHARACTER_ID, mPosition, LoadSceneCallBack, string.Empty, LoadSceneComplete);
        }
        else
        {
            this.type = type;
            OpenWindow();
        }
        this.type = type;
        if (this.type == RoleType.CharacterInfo)
        {
            if (avatarLoad == null)
            {
                avatarLoad = new AvatarLoading(true, true);
            }
        }
    }
    /// <summary>
    /// Turns every tab's collider and the close button on or off together.
    /// </summary>
    public void EnableEvent(bool bEnable)
    {
        characterCheckBox.EnalbeCollider = bEnable;
        equipCheckBox.EnalbeCollider = bEnable;
        skillCheckBox.EnalbeCollider = bEnable;
        treasureCheckBox.EnalbeCollider = bEnable;
        closeButton.Enabled = bEnable;
    }

    public void SetNewTips()
    {
        EquipNewTips(newEquipTips);
        SkillNewTips(newSkillTips);
        TreasureNewTips(newTreasureTips);
    }

    /// <summary>
    /// Both sprites of the pair follow the flag. Nothing happens before AddEvent has found the
    /// checkbox.
    /// </summary>
    private void EquipNewTips(bool bTips)
    {
        if (equipCheckBox != null)
        {
            equipNewTips.SetActive(bTips);
            equipDeNewTips.SetActive(bTips);
        }
    }

    private void SkillNewTips(bool bTips)
    {
        if (skillCheckBox != null)
        {
            skillNewTips.SetActive(bTips);
            skillDeNewTips.SetActive(bTips);
        }
    }

    private void TreasureNewTips(bool bTips)
    {
        if (treasureCheckBox != null)
        {
            treasureNewTips.SetActive(bTips);
            treasureDeNewTips.SetActive(bTips);
        }
    }
    /// <summary>
    /// Opens this panel and records the requested type in nextType. The character type also opens
    /// the attribute mediator and checks its tab, and the skill type checks the skill tab.
    /// Equipment and treasure do nothing extra here.
    /// </summary>
    void OpenWindow()
    {
        
        this.Open();
        nextType = type;
        if (type == RoleType.CharacterInfo)
        {
            SingletonObject<PlayerAttributeMediator>.GetInst().Open();
            characterCheckBox.IsChecked = true;
        }
        else if (type == RoleType.EquipInfo)
        {
        }
        else if (type == RoleType.SkillInfo)
        {
            skillCheckBox.IsChecked = true;
        }
        else if (type == RoleType.TreasureInfo)
        {
            
        }
    }
    /// <summary>
    /// If the stage is already active, the current avatar is released first; that also hides the
    /// stage, which is then shown again. A new loader is placed at a fixed local position near
    /// mPosition at 0.6 scale before InitAvatar.
    /// </summary>
    public void CreateAvatar()
    {
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        if (player != null)
        {
            if (stageObject != null)
            {
                if (stageObject.activeSelf)
                {
                    ReleaseAvatar();
                }
                stageObject.SetActive(true);
            }
            if (avatarLoad == null)
            {
                avatarLoad = new AvatarLoading(true, true);
            }
            avatarLoad.LocalAvatarPosition = new UnityEngine.Vector3(999.9163f, 3001.125f, 13.86572f);
            avatarLoad.LocalAvatarRotation = new UnityEngine.Vector3(0f, 0f, 0f);
            avatarLoad.LocalAvatarScale = new Vector3(0.6f, 0.6f , 0.6f);
            if (cameraObject != null)
            {
            }
            avatarLoad.loadComplete = AvatarLoadComplete;
            avatarLoad.InitAvatar(player);
        }
    }
    /// <summary>
    /// The loader is dropped so the next CreateAvatar builds a fresh one, and the stage is hidden
    /// along with it.
    /// </summary>
    public void ReleaseAvatar()
    {
        if (avatarLoad != null)
        {
            avatarLoad.Release(eObjectDestroyType.Memory);
            avatarLoad = null;
        }
        if (stageObject != null)
        {
            stageObject.SetActive(false);
        }
    }

    /// <summary>
    /// Needs particleInfo, which OpenType fills; without it no stage effect is made. The object
    /// name is the path without its effect directory prefix, and LoadStageEffectComplete attaches
    /// the result to the stage.
    /// </summary>
    void CreateStageEffect()
    {
        if (particleInfo == null)
        {
            return;
        }

        m_ParticleObj = new CObject(particleInfo.GetPath());
        m_ParticleObj.CallBack = LoadStageEffectComplete;
        m_ParticleObj.ObjectType = eObjectType.Particle;
        m_ParticleObj.IsMemoryFactory = true;
        m_ParticleObj.Name = particleInfo.GetPath().Replace("resources/effect/other/", string.Empty);
        m_ParticleObj.LoadObject();
    }

    void ReleaceStageEffect()
    {
        if (m_ParticleObj != null)
        {
            m_ParticleObj.DestroyGameObject(eObjectDestroyType.UnloadAll);
        }
    }


    void CreateSmokerEffect()
    {
    }

    /// <summary>
    /// Runs when the UI scene asset arrives. It closes every other window, then finds the stage
    /// ("shipan"), a second stage and the camera. The first stage is placed and kept hidden until
    /// CreateAvatar shows it, and its particle effect starts loading.
    /// </summary>
    void LoadSceneComplete(string interim, UnityEngine.Object asset)
    {
        if (asset != null)
        {
            UIManager.GetInst().CloseAllWnd();

        
            
            GameObject assetObj = asset as GameObject;
            stageObject = assetObj.transform.FindChild("shipan").gameObject;
            cameraObject = assetObj.transform.FindChild("Main Camera").gameObject;
            stageObject2 = assetObj.transform.FindChild("shipan02").gameObject;
            stageObject2.SetActive(false);
            if (stageObject != null)
            {
                stageObject.SetActive(false);
                stageObject.transform.localPosition = new Vector3(-0.0725708f, 1.056152f, 13.96311f);
                stageObject.transform.localScale = new Vector3(0.5639597f, -0.44275f, 1.049745f);
                CreateStageEffect();
                CreateSmokerEffect();
            }
            if (cameraObject != null)
            {
                camera = cameraObject.GetComponent<Camera>();
                // The camera clears only depth, and at depth 28 it draws over lower cameras
                // without wiping their picture.
                camera.clearFlags = CameraClearFlags.Depth;
                camera.depth = 28;
            }
        }
    }

    /// <summary>
    /// Quad is looked up under cameraObject, which LoadSceneComplete sets, so the quad is found
    /// only if that callback ran first.
    /// </summary>
    void LoadSceneCallBack(string interim, UnityEngine.Object asset)
    {
        if (asset != null)
        {
            GameObject assetObj = asset as GameObject;
            if (cameraObject != null)
            {
                Transform child = cameraObject.transform.FindChild("Quad");
                if (child != null)
                {
                    Quad = child.gameObject;
                }
            }
            SingletonObject<PopFrameMediator>.GetInst().Close();
            if (Quad != null)
            {
                // The quad starts at the dimmed colour until a QuadTween replays the fade.
                Quad.renderer.material.color = quadToColor;
                Quad.transform.localPosition = new Vector3(-2.242699e-05f, 0.3660966f, 5.6332f);
                Quad.transform.localScale = new Vector3(12, 12, 1);

            }
        }
        // StartEffect runs only if no tab change moved lastType or nextType off character while
        // the scene loaded.
        if (lastType == RoleType.CharacterInfo && nextType == RoleType.CharacterInfo)
        {
            StartEffect();
        }
        sceneComplete = true;
    }

    /// <summary>
    /// The effect is parented under the stage, turned 90 degrees about x and flattened to 0.45 in y
    /// so it lies on the stage surface.
    /// </summary>
    void LoadStageEffectComplete(GameObject effect, params object[] args)
    {
        if (effect != null)
        {
            if (stageObject != null)
            {
                effect.transform.parent = stageObject.transform;
                effect.transform.localPosition = new Vector3(0f, 0f, 0.065f);
                effect.transform.localEulerAngles = new Vector3(90f, 0f, 0f);

                effect.transform.localScale = new Vector3(1f, 0.45f, 1f);
                effect.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Places the effect beside the stage by parenting it to the stage's parent rather than the
    /// stage itself.
    /// </summary>
    void LoadSmokerEffectComplete(GameObject effect, params object[] args)
    {
        if (effect != null)
        {
            {
                effect.transform.parent = stageObject.transform.parent;
                effect.transform.localPosition = new Vector3(-1.025757f  , 1.058594f, 14.08799f );
                effect.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

                effect.transform.localScale = new Vector3(0.3881252f, 0.5377645f, 0.2084385f );
                effect.SetActive(true);
            }
        }
    }
    void AvatarLoadComplete()
    {
    }

    /// <summary>
    /// The colour snaps to transparent first. One tween holds transparent for 0.3 s and a second
    /// fades to the dim colour over 0.5 s after a 0.2 s delay, so the fade ends about 0.7 s after
    /// the call.
    /// </summary>
    void QuadTween()
    {
        if (Quad != null)
        {
            if (!Quad.activeSelf )
            {
                Quad.SetActive(true);
            }

            Quad.renderer.material.color = quadFColor;
            iTween.ColorTo(Quad, iTween.Hash("color", quadFColor, "time", 0.3f, "delay", 0.0));
            iTween.ColorTo(Quad, iTween.Hash("color", quadToColor, "time", 0.5f, "delay", 0.2));
        }
    }


    /// <summary>
    /// Closing the screen goes through the game-state change to Home, not through Close directly.
    /// </summary>
    void OnCloseClick(CButton button)
    {
        SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.Home);
    }

    /// <summary>
    /// A null source is ignored; otherwise a red tip shows the loaded text entry.
    /// </summary>
    void OnHuanshuClick(CButton button)
    {
        if (button == null)
        {
            return;
        }

        SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(CGUITextLoader.GetText(9999169), Color.red);
    }

    /// <summary>
    /// Acts only when checked. Right after StartEffect, while both lastType and nextType are still
    /// character, it returns early. Coming from another tab, it closes that view (treasure through
    /// its alpha tween), replays the quad, rebuilds the avatar and opens attributes.
    /// </summary>
    void OnCharacterChange(CCheckbox checkBox, bool state)
    {
        if (checkBox == null)
        {
            return;
        }
        if (state)
        {
            m_LastcheckBox = checkBox;
            if(lastType == RoleType.CharacterInfo && nextType == RoleType.CharacterInfo)
            {
                    return;
            }
            if (lastType == RoleType.EquipInfo)
            {
                m_emmEquipMediator.Close(null);
                QuadTween();
                CreateAvatar();
                playerAttribute.Open();
            }
            else if (lastType == RoleType.SkillInfo)
            {
                skillLearnMediator.Close(null);
                QuadTween();
                CreateAvatar();
                playerAttribute.Open();
            }
            else if (lastType == RoleType.TreasureInfo)
            {
                mRelicsMediator.TweenAlphaClose();
                QuadTween();
                CreateAvatar();
                playerAttribute.Open();
            }
            lastType = RoleType.CharacterInfo;
        }
    }

    /// <summary>
    /// OpenManager gates this tab by feature id 20120; when refused, the previous tab is
    /// re-checked. Coming from character, the attribute panel plays a transition effect instead of
    /// a close. Every switch keeps the avatar by rebuilding it.
    /// </summary>
    void OnEquipChange(CCheckbox checkBox, bool state)
    {
        if (state)
        {
            if (SingletonObject<OpenManager>.GetInst().CheckOpen(20120, checkBox, false) == false)
            {
                m_LastcheckBox.IsChecked = true;
                return;
            }
            m_LastcheckBox = checkBox;
            if(lastType == RoleType.EquipInfo)
            {
                return;
            }
            
            if (lastType == RoleType.CharacterInfo)
            {
                QuadTween();
                CreateAvatar();
                SingletonObject<EquipMainMediator>.GetInst().Open();
                playerAttribute.CloseEffect(TransformEffect.CharacterToEquip);
            }
            else if (lastType == RoleType.SkillInfo)
            {
                skillLearnMediator.Close(null);
                QuadTween();
                CreateAvatar();
                SingletonObject<EquipMainMediator>.GetInst().Open();
            }
            else if (lastType == RoleType.TreasureInfo)
            {
                mRelicsMediator.TweenAlphaClose();
                QuadTween();
                CreateAvatar();
                SingletonObject<EquipMainMediator>.GetInst().Open();
            }
            
            lastType = RoleType.EquipInfo;
        }
    }

    /// <summary>
    /// Gated like the equipment tab, with id 20130. The skill view releases the avatar when coming
    /// from character or equipment.
    /// </summary>
    void OnSkillChange(CCheckbox checkBox, bool state)
    {
        if (state)
        {
            if (SingletonObject<OpenManager>.GetInst().CheckOpen(20130, checkBox, false) == false)
            {
                        m_LastcheckBox.IsChecked = true;
                        return;
            }
            m_LastcheckBox = checkBox;
            if(lastType == RoleType.SkillInfo)
            {
                return;
            }
            if (lastType == RoleType.CharacterInfo )
            {
                QuadTween();
                skillLearnMediator.Open();
                playerAttribute.CloseEffect(TransformEffect.CharacterToSkill);
                ReleaseAvatar();
            }
            else if (lastType == RoleType.EquipInfo)
            {
                m_emmEquipMediator.Close(null);
                QuadTween();
                skillLearnMediator.Open();
                ReleaseAvatar();
            }
            else if (lastType == RoleType.TreasureInfo)
            {
                mRelicsMediator.TweenAlphaClose();
                QuadTween();
                skillLearnMediator.Open();
            }
            lastType = RoleType.SkillInfo;
        }
    }

    /// <summary>
    /// Gated with id 20140. Coming from character, the attribute panel plays its treasure
    /// transition; from the other tabs, their mediator is closed first.
    /// </summary>
    void OnTreasureChange(CCheckbox checkBox, bool state)
    {
        if (checkBox == null)
        {
            return;
        }
        if (state)
        {
            if (SingletonObject<OpenManager>.GetInst().CheckOpen(20140, checkBox, false) == false)
            {
                m_LastcheckBox.IsChecked = true;
                return;
            }
            m_LastcheckBox = checkBox;

            if (lastType == RoleType.TreasureInfo)
            {
                return;
            }
            if (lastType == RoleType.CharacterInfo)
            {
                QuadTween();
                mRelicsMediator.Open();
                playerAttribute.CloseEffect(TransformEffect.CharacterToTreasure);
            }
            else if (lastType == RoleType.EquipInfo)
            {
                m_emmEquipMediator.Close(null);
                QuadTween();
                mRelicsMediator.Open();
            }
            else if (lastType == RoleType.SkillInfo)
            {
                skillLearnMediator.Close(null);
                QuadTween();
                mRelicsMediator.Open();
            }
            lastType = RoleType.TreasureInfo;
        }
    }
    /// <summary>
    /// First-load sequence that shows the character tab. tabGroup is turned off and on around
    /// opening the attributes, then the four tab scales are reset to one.
    /// </summary>
    void StartEffect()
    {
        QuadTween();
        SingletonObject<HomeMainMediator>.GetInst().SetPlayerInfoEbable(true);
        CreateAvatar();
        OpenWindow();
        tabGroup.SetActive(false);
        playerAttribute.Open();
        EnableEvent(true);
        tabGroup.SetActive(true);
        characterCheckBox.LocalScale = Vector3.one;
        equipCheckBox.LocalScale = Vector3.one;
        skillCheckBox.LocalScale = Vector3.one;
        treasureCheckBox.LocalScale = Vector3.one;
    }
}
