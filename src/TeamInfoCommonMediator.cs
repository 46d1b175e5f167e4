/*
 * Runs a three-tab team screen (partner, soul, pet) over a 3D UI scene, moving a shared stage
 * model and particle effects as the tab changes. OpenType caches three particle entries, starts
 * the scene load unless one is already complete, and records the tab to show. The scene callbacks
 * find the stage and camera, load a marker model and the effects, then StartEffect opens the
 * window and ticks the checkbox that matches the stored type. Each tab handler checks OpenManager,
 * closes the previous sub-mediator, opens the next one and fades the dim quad. Close tears
 * everything down and clears sceneComplete so the next OpenType reloads the scene.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No), Hotfix(HotfixFlag.Stateless)]
public class TeamInfoCommonMediator : BaseMediator
{

    // Fields
    private TeamType type = TeamType.SoulInfo;
    /// <summary>
    /// Position handed to LoadUIScene for the character UI scene.
    /// </summary>
    public Vector3 mPosition = new Vector3(1000f, 3000f, 0f);
    private CCheckbox partnerCheckbox;
    private CCheckbox soulCheckbox;
    private CCheckbox petCheckbox;
    private CButton closeButton;
    private CSprite checkBackground;
    /// <summary>
    /// Set at the end of LoadSceneCallBack and cleared in Close; while true, OpenType skips
    /// reloading the scene.
    /// </summary>
    private bool sceneComplete;
    /// <summary>
    /// The "shipan" child of the loaded scene, hidden once found.
    /// </summary>
    private GameObject stageObject;
    /// <summary>
    /// The "shipan02" child: the visible stage that tab switches move and that the marker and stage
    /// effect are parented to.
    /// </summary>
    private GameObject stageObject2;
    private GameObject cameraObject;
    private GameObject wenhaoObj;
    private GameObject m_topLeftContainObj;
    private GameObject m_topRightContainObj;
    private GameObject Quad;
    private Camera camera;
    private CObject m_ParticleObj;
    private CParticleLoader particleInfo;
    private GameObject effectObj;
    private CObject m_ParticleShow;
    private CParticleLoader particleShowInfo;
    private GameObject effectShowObj;
    private CObject m_smokerParticle;
    private CParticleLoader particleSmokerInfo;
    /// <summary>
    /// Fully transparent black, where every QuadTween starts.
    /// </summary>
    private Color quadFColor = new Color(0f, 0f, 0f, 0f);
    /// <summary>
    /// Black at alpha 60/255, the dimmed level the quad fades to and the colour the scene load
    /// gives it.
    /// </summary>
    private Color quadToColor = new Color(0f, 0f, 0f, 0.23529412f);
    private PlayerInfoBgMediator m_picmbgMediator = SingletonObject<PlayerInfoBgMediator>.GetInst();
    private BuddiesTeamMediator m_partnerTeamMediator;
    private CObject wenhao;
    /// <summary>
    /// Last checkbox whose change passed the OpenManager check; a refused tab re-checks this one so
    /// the selection does not drop.
    /// </summary>
    private CCheckbox m_LastcheckBox;

    // Methods
    protected override void AddEvent()
    {
        // Looks up the widgets by their hierarchy names and wires them to the handlers below; the
        // later methods use these fields without null checks, except EnableEvent.
        base.AddEvent();
        this.partnerCheckbox = this.panel.GetElementBase("(Toggle)partner") as CCheckbox;
        this.soulCheckbox = this.panel.GetElementBase("(Toggle)soul") as CCheckbox;
        this.petCheckbox = this.panel.GetElementBase("(Toggle)pet") as CCheckbox;
        this.closeButton = this.panel.GetElementBase("(Button)close") as CButton;
        this.checkBackground = this.panel.GetElementBase("(Sprite)teaminfopagfloor") as CSprite;
        this.partnerCheckbox.SetStateChange(new OnCheckBoxStateChange(this.OnPartnerChange));
        this.soulCheckbox.SetStateChange(new OnCheckBoxStateChange(this.OnSoulChange));
        this.petCheckbox.SetStateChange(new OnCheckBoxStateChange(this.OnPetChange));
        this.closeButton.SetClickDelegate(new ClickDelegate(this.OnCloseClick));
        this.m_partnerTeamMediator = SingletonObject<BuddiesTeamMediator>.GetInst();
        this.m_topLeftContainObj = this.panel.FindChild("top_left/topleftcontain");
        this.m_topRightContainObj = this.panel.FindChild("top_right/toprightcontain");
    }

    /// <summary>
    /// Must be called before the screen shows; the window opens only through the scene-load
    /// callbacks, which call StartEffect.
    /// </summary>
    public void OpenType(TeamType type)
    {
        // Each particle entry is fetched by id from the static download table once and reused
        // across openings.
        if (this.particleInfo == null)
        {
            this.particleInfo = SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(70000105u);
        }
        if (this.particleShowInfo == null)
        {
            this.particleShowInfo = SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(70000106u);
        }
        if (this.particleSmokerInfo == null)
        {
            this.particleSmokerInfo = SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(70000107u);
        }
        // On a repeat call before Close, no load is started, so only the stored type changes.
        if (!this.sceneComplete)
        {
            SingletonObject<HomeScene>.GetInst().LoadUIScene(DEFINE.UISCENE_CHARACTER_ID, this.mPosition, new LoadDelegate(this.LoadSceneCallBack), string.Empty, new LoadDelegate(this.LoadSceneComplete));
        }
        // Stored after the load request; LoadSceneCallBack reads it through OpenWindow to pick the
        // tab.
        this.type = type;
    }

    /// <summary>
    /// If setting IsChecked raises the state-change handler, that handler finds type already equal
    /// to its own tab and returns after recording m_LastcheckBox, so the first tab shows without a
    /// switch animation.
    /// </summary>
    private void OpenWindow()
    {
        this.Open();
        switch (this.type)
        {
            case TeamType.SoulInfo:
                this.soulCheckbox.IsChecked = true;
                break;

            case TeamType.PetInfo:
                this.petCheckbox.IsChecked = true;
                break;

            case TeamType.PartnerInfo:
                this.partnerCheckbox.IsChecked = true;
                break;
        }
    }

    /// <summary>
    /// Besides the base open, shows the background mediator's other view and, if a pet or MoLing
    /// guide is running, hands the matching checkbox and its handler to the guide manager.
    /// </summary>
    public override void Open()
    {
        base.Open();
        this.m_picmbgMediator.OpenOther();
        if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.Pet)
        {
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, OnCheckBoxStateChange>(this.petCheckbox.ElementObj, new OnCheckBoxStateChange(this.OnPetChange)), this, false, false, 1);
        }
        else if (SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType == eGuideType.MoLing)
        {
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(new KeyValuePair<GameObject, OnCheckBoxStateChange>(this.soulCheckbox.ElementObj, new OnCheckBoxStateChange(this.OnSoulChange)), this, false, false, 1);
        }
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
    /// Pairs the close button object with its click handler, the same shape Open passes to the
    /// guide manager for checkboxes.
    /// </summary>
    public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
    {
        return new KeyValuePair<GameObject, ClickDelegate>(this.closeButton.ElementObj, new ClickDelegate(this.OnCloseClick));
    }

    /// <summary>
    /// Shows or hides both top corner containers together.
    /// </summary>
    public void SetTopObjActive(bool bActive)
    {
        this.m_topRightContainObj.SetActive(bActive);
        this.m_topLeftContainObj.SetActive(bActive);
    }

    /// <summary>
    /// Order: base close, close the background, leave the UI scene, clear sceneComplete, then
    /// release the three particle objects.
    /// </summary>
    public override void Close(CButton source = null)
    {
        base.Close(source);
        this.m_picmbgMediator.Close(null);
        SingletonObject<HomeScene>.GetInst().ExitUIScene();
        this.sceneComplete = false;
        this.ReleaceStageEffect();
        this.ReleaceShowEffect();
        this.ReleaceSmokerEffect();
    }

    public void EnableEvent(bool bEnable)
    {
        // Only partnerCheckbox is tested; the other widgets are set alongside it in AddEvent.
        if (this.partnerCheckbox != null)
        {
            this.partnerCheckbox.EnalbeCollider = bEnable;
            this.petCheckbox.EnalbeCollider = bEnable;
            this.soulCheckbox.EnalbeCollider = bEnable;
            this.closeButton.Enabled = bEnable;
        }
    }

    /// <summary>
    /// Does nothing until LoadWenhaoComplete has stored the marker.
    /// </summary>
    public void WenhaoActive(bool active)
    {
        if (this.wenhaoObj != null)
        {
            this.wenhaoObj.SetActive(active);
        }
    }

    /// <summary>
    /// Turns the quad on if needed, snaps it to transparent, then tweens to the same clear colour
    /// over 0.3 s and to the dim colour over 0.5 s after a 0.2 s delay, so it fades in from clear
    /// each time a tab is shown.
    /// </summary>
    private void QuadTween()
    {
        if (this.Quad != null)
        {
            if (!this.Quad.activeSelf)
            {
                this.Quad.SetActive(true);
            }
            this.Quad.renderer.material.color = this.quadFColor;
            iTween.ColorTo(this.Quad, iTween.Hash(new object[] { "color", this.quadFColor, "time", 0.3f, "delay", 0d }));
            iTween.ColorTo(this.Quad, iTween.Hash(new object[] { "color", this.quadToColor, "time", 0.5f, "delay", 0.2 }));
        }
    }

    /// <summary>
    /// Builds a particle CObject from the cached path; its name is the path with
    /// "resources/effect/other/" removed, e.g. "resources/effect/other/x.prefab" becomes
    /// "x.prefab". The GameObject arrives through LoadStageEffectComplete.
    /// </summary>
    private void CreateStageEffect()
    {
        if (this.particleInfo != null)
        {
            this.m_ParticleObj = new CObject(this.particleInfo.GetPath());
            this.m_ParticleObj.CallBack = new ObjectCallback(this.LoadStageEffectComplete);
            this.m_ParticleObj.ObjectType = eObjectType.Particle;
            this.m_ParticleObj.IsMemoryFactory = true;
            this.m_ParticleObj.Name = this.particleInfo.GetPath().Replace("resources/effect/other/", string.Empty);
            this.m_ParticleObj.LoadObject();
        }
    }

    /// <summary>
    /// Unloads the stage effect fully; the field keeps its reference afterwards.
    /// </summary>
    private void ReleaceStageEffect()
    {
        if (this.m_ParticleObj != null)
        {
            this.m_ParticleObj.DestroyGameObject(eObjectDestroyType.UnloadAll);
        }
    }

    /// <summary>
    /// Same loading steps as CreateStageEffect, with the result handled by LoadShowEffectComplete.
    /// </summary>
    private void CreateShowEffect()
    {
        if (this.particleShowInfo != null)
        {
            this.m_ParticleShow = new CObject(this.particleShowInfo.GetPath());
            this.m_ParticleShow.CallBack = new ObjectCallback(this.LoadShowEffectComplete);
            this.m_ParticleShow.ObjectType = eObjectType.Particle;
            this.m_ParticleShow.IsMemoryFactory = true;
            this.m_ParticleShow.Name = this.particleInfo.GetPath().Replace("resources/effect/other/", string.Empty);
            this.m_ParticleShow.LoadObject();
        }
    }

    private void ReleaceShowEffect()
    {
        if (this.m_ParticleShow != null)
        {
            this.m_ParticleShow.DestroyGameObject(eObjectDestroyType.UnloadAll);
        }
    }

    /// <summary>
    /// Same loading steps for the smoke effect, placed by LoadSmokerEffectComplete.
    /// </summary>
    private void CreateSmokerEffect()
    {
        if (this.particleSmokerInfo != null)
        {
            this.m_smokerParticle = new CObject(this.particleSmokerInfo.GetPath());
            this.m_smokerParticle.CallBack = new ObjectCallback(this.LoadSmokerEffectComplete);
            this.m_smokerParticle.ObjectType = eObjectType.Particle;
            this.m_smokerParticle.IsMemoryFactory = true;
            this.m_smokerParticle.Name = this.particleSmokerInfo.GetPath().Replace("resources/effect/other/", string.Empty);
            this.m_smokerParticle.LoadObject();
        }
    }

    private void ReleaceSmokerEffect()
    {
        if (this.m_smokerParticle != null)
        {
            this.m_smokerParticle.DestroyGameObject(eObjectDestroyType.UnloadAll);
        }
    }

    /// <summary>
    /// Parents the loaded marker under stageObject2 at a fixed offset and leaves it hidden;
    /// WenhaoActive shows it later.
    /// </summary>
    private void LoadWenhaoComplete(GameObject weapon, params object[] args)
    {
        if (weapon != null)
        {
            this.wenhaoObj = weapon;
            this.wenhaoObj.name = "wenhao";
            this.wenhaoObj.transform.parent = this.stageObject2.transform;
            this.wenhaoObj.transform.localPosition = new Vector3(0f, -0.12f, 0.345f);
            this.wenhaoObj.transform.localScale = new Vector3(1f, 1f, 1f);
            this.wenhaoObj.SetActive(false);
        }
    }

    /// <summary>
    /// Completion callback of LoadUIScene; the scene root must contain "shipan", "Main Camera" and
    /// "shipan02", since FindChild results are dereferenced directly.
    /// </summary>
    private void LoadSceneComplete(string interim, UnityEngine.Object asset)
    {
        if (asset != null)
        {
            GameObject obj2 = asset as GameObject;
            this.stageObject = obj2.transform.FindChild("shipan").gameObject;
            this.cameraObject = obj2.transform.FindChild("Main Camera").gameObject;
            this.stageObject2 = obj2.transform.FindChild("shipan02").gameObject;
            this.stageObject.SetActive(false);
            // A marker left from an earlier load is destroyed before a new one is requested.
            if (this.wenhao != null)
            {
                this.wenhao.DestroyGameObject(eObjectDestroyType.Memory);
            }
            this.wenhao = new CObject("resources/npc/partner/wenhao.x");
            this.wenhao.CallBack = new ObjectCallback(this.LoadWenhaoComplete);
            this.wenhao.IsMemoryFactory = true;
            this.wenhao.ObjectType = eObjectType.UiScene;
            this.wenhao.Layer = 11;
            this.wenhao.LoadObject();
            // Clearing only depth and using depth 28 lets this camera draw over the UI cameras
            // with lower depth instead of wiping their output.
            if (this.cameraObject != null)
            {
                this.camera = this.cameraObject.GetComponent<Camera>();
                this.camera.clearFlags = CameraClearFlags.Depth;
                this.camera.depth = 28f;
            }
            // Stage and smoke effects are only requested once the stage they attach to exists.
            if (this.stageObject2 != null)
            {
                this.stageObject2.SetActive(true);
                this.CreateStageEffect();
                this.CreateSmokerEffect();
            }
            // Closes all open windows after the scene is ready.
            SingletonObject<UIManager>.GetInst().CloseAllWnd();
        }
    }

    /// <summary>
    /// Second callback passed to LoadUIScene; it uses cameraObject and stageObject2 from
    /// LoadSceneComplete, so when they are still null the quad lookup and stage placement are
    /// skipped.
    /// </summary>
    private void LoadSceneCallBack(string interim, UnityEngine.Object asset)
    {
        if (asset != null)
        {
            if (this.cameraObject != null)
            {
                Transform transform = this.cameraObject.transform.FindChild("Quad");
                if (transform != null)
                {
                    this.Quad = transform.gameObject;
                }
            }
            if (this.stageObject2 != null)
            {
                this.stageObject2.SetActive(true);
                this.stageObject2.transform.localPosition = new Vector3(-0.05f, 1.025146f, 13.58737f);
                this.stageObject2.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
            }
            // When the camera has no "Quad" child, a fade quad is created under the camera
            // transform.
            if (this.Quad == null)
            {
                SingletonObject<WeatherCommon>.GetInst().CreateCameraFadeObject(out this.Quad, PrimitiveType.Quad, this.cameraObject.transform);
            }
            SingletonObject<PopFrameMediator>.GetInst().Close(null);
            // The quad starts at the dim colour, scaled 12 by 12 in front of the camera.
            if (this.Quad != null)
            {
                this.Quad.renderer.material.color = this.quadToColor;
                this.Quad.transform.localPosition = new Vector3(-2.242699E-05f, 0.3660966f, 5.6332f);
                this.Quad.transform.localScale = new Vector3(12f, 12f, 1f);
            }
        }
        // Runs even when asset is null, so the window opens and sceneComplete becomes true either
        // way.
        this.StartEffect();
        this.sceneComplete = true;
    }

    /// <summary>
    /// Parented beside the stage, not under it, and hidden; the tab transitions show it.
    /// </summary>
    private void LoadShowEffectComplete(GameObject effect, params object[] args)
    {
        if ((effect != null) && (this.stageObject2 != null))
        {
            this.effectShowObj = effect;
            this.effectShowObj.transform.parent = this.stageObject2.transform.parent;
            this.effectShowObj.transform.localPosition = new Vector3(-0.003417969f, 1.136475f, 13.59172f);
            this.effectShowObj.transform.localScale = new Vector3(0.5225f, 0.6088676f, 0.5225f);
            this.effectShowObj.SetActive(false);
        }
    }

    /// <summary>
    /// Parented under the stage and rotated 90 degrees on X; the soul and pet handlers reset it to
    /// this same transform.
    /// </summary>
    private void LoadStageEffectComplete(GameObject effect, params object[] args)
    {
        if ((effect != null) && (this.stageObject2 != null))
        {
            this.effectObj = effect;
            effect.transform.parent = this.stageObject2.transform;
            effect.transform.localPosition = new Vector3(0.0007299781f, -0.01148131f, 0.198877f);
            effect.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
            effect.transform.localScale = new Vector3(1f, 1.6f, 1f);
            effect.SetActive(true);
        }
    }

    private void LoadSmokerEffectComplete(GameObject effect, params object[] args)
    {
        if (effect != null)
        {
            effect.transform.parent = this.stageObject2.transform.parent;
            effect.transform.localPosition = new Vector3(-1.025757f, 1.058594f, 14.08799f);
            effect.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            effect.transform.localScale = new Vector3(0.3881252f, 0.5377645f, 0.2084385f);
            effect.SetActive(true);
        }
    }

    /// <summary>
    /// Switching to partner: runs only on the checked edge; a refused OpenManager check restores
    /// the previous checkbox.
    /// </summary>
    private void OnPartnerChange(CCheckbox checkBox, bool state)
    {
        if (state)
        {
            if (!SingletonObject<OpenManager>.GetInst().CheckOpen(20230u, checkBox, false))
            {
                if (this.m_LastcheckBox != null)
                {
                    this.m_LastcheckBox.IsChecked = true;
                }
            }
            else
            {
                this.m_LastcheckBox = checkBox;
                // From soul or pet, closes that mediator, fades the quad, opens the background for
                // the current fight id and opens the team mediator; already on partner returns
                // with nothing else done.
                switch (this.type)
                {
                    case TeamType.SoulInfo:
                        SingletonObject<SoulMediator>.GetInst().Close(null);
                        this.QuadTween();
                        this.m_picmbgMediator.OpenWindow(false, SingletonObject<PartnerManager>.GetInst().fightId);
                        this.m_partnerTeamMediator.Open();
                        break;

                    case TeamType.PetInfo:
                        SingletonObject<PetNewMediator>.GetInst().Close(null);
                        this.m_partnerTeamMediator.Open();
                        this.m_picmbgMediator.OpenWindow(false, SingletonObject<PartnerManager>.GetInst().fightId);
                        this.QuadTween();
                        break;

                    case TeamType.PartnerInfo:
                        return;
                }
                // Auto level-up on both pet and soul screens is cancelled after every real tab
                // switch.
                SingletonObject<PetNewMediator>.GetInst().CancleAutoLevelUp();
                SingletonObject<SoulMediator>.GetInst().CancleAutoLevelUp();
                this.type = TeamType.PartnerInfo;
                if (this.effectShowObj != null)
                {
                    this.effectShowObj.SetActive(false);
                }
                // Partner view places the stage lower and closer than the soul and pet views.
                this.stageObject2.transform.localPosition = new Vector3(-0.07f, 0.91f, 12.5f);
            }
        }
    }

    /// <summary>
    /// Same gate as OnPartnerChange with its own id. E.g. from partner: marker hidden, team
    /// mediator closed, stage moved and soul mediator opened, background other view shown, then
    /// type becomes SoulInfo.
    /// </summary>
    private void OnSoulChange(CCheckbox checkBox, bool state)
    {
        if (state)
        {
            if (!SingletonObject<OpenManager>.GetInst().CheckOpen(20210u, checkBox, false))
            {
                if (this.m_LastcheckBox != null)
                {
                    this.m_LastcheckBox.IsChecked = true;
                }
            }
            else
            {
                this.m_LastcheckBox = checkBox;
                switch (this.type)
                {
                    case TeamType.PartnerInfo:
                        this.WenhaoActive(false);
                        this.m_partnerTeamMediator.Close(null);
                        this.PartnerToMountEffect();
                        this.m_picmbgMediator.OpenOther();
                        break;

                    case TeamType.PetInfo:
                        SingletonObject<PetNewMediator>.GetInst().Close(null);
                        this.PetToMountEffect();
                        this.m_picmbgMediator.OpenOther();
                        break;

                    case TeamType.SoulInfo:
                        return;
                }
                SingletonObject<PetNewMediator>.GetInst().CancleAutoLevelUp();
                SingletonObject<SoulMediator>.GetInst().CancleAutoLevelUp();
                this.type = TeamType.SoulInfo;
                if ((this.effectObj != null) && (this.stageObject2 != null))
                {
                    this.effectObj.transform.localPosition = new Vector3(0.0007299781f, -0.01148131f, 0.198877f);
                    this.effectObj.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
                    this.effectObj.transform.localScale = new Vector3(1f, 1.6f, 1f);
                }
                // The show effect is created lazily on the first soul or pet switch; if it loads
                // later, its callback applies the same transform itself.
                if (this.effectShowObj == null)
                {
                    this.CreateShowEffect();
                }
                if (this.effectShowObj != null)
                {
                    this.effectShowObj.transform.localPosition = new Vector3(-0.003417969f, 1.136475f, 13.59172f);
                    this.effectShowObj.transform.localScale = new Vector3(0.5225f, 0.6088676f, 0.5225f);
                }
            }
        }
    }

    /// <summary>
    /// Pet tab, mirroring OnSoulChange: leaves partner or soul through the matching transition,
    /// then stores PetInfo and resets the effects.
    /// </summary>
    private void OnPetChange(CCheckbox checkBox, bool state)
    {
        if (state)
        {
            if (!SingletonObject<OpenManager>.GetInst().CheckOpen(20220u, checkBox, false))
            {
                if (this.m_LastcheckBox != null)
                {
                    this.m_LastcheckBox.IsChecked = true;
                }
            }
            else
            {
                this.m_LastcheckBox = checkBox;
                switch (this.type)
                {
                    case TeamType.PartnerInfo:
                        this.WenhaoActive(false);
                        this.m_partnerTeamMediator.Close(null);
                        this.PartnerToPetEffect();
                        this.m_picmbgMediator.OpenOther();
                        break;

                    case TeamType.SoulInfo:
                        SingletonObject<SoulMediator>.GetInst().Close(null);
                        this.MountToPetEffect();
                        this.m_picmbgMediator.OpenOther();
                        break;

                    case TeamType.PetInfo:
                        return;
                }
                SingletonObject<PetNewMediator>.GetInst().CancleAutoLevelUp();
                SingletonObject<SoulMediator>.GetInst().CancleAutoLevelUp();
                this.type = TeamType.PetInfo;
                if ((this.effectObj != null) && (this.stageObject2 != null))
                {
                    this.effectObj.transform.localPosition = new Vector3(0.0007299781f, -0.01148131f, 0.198877f);
                    this.effectObj.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
                    this.effectObj.transform.localScale = new Vector3(1f, 1.6f, 1f);
                }
                if (this.effectShowObj == null)
                {
                    this.CreateShowEffect();
                }
                if (this.effectShowObj != null)
                {
                    this.effectShowObj.transform.localPosition = new Vector3(-0.003417969f, 1.136475f, 13.59172f);
                    this.effectShowObj.transform.localScale = new Vector3(0.5225f, 0.6088676f, 0.5225f);
                }
            }
        }
    }

    /// <summary>
    /// Does not call Close here; it cancels auto level-up on both screens and sets the game state
    /// to Home.
    /// </summary>
    private void OnCloseClick(CButton button)
    {
        SingletonObject<PetNewMediator>.GetInst().CancleAutoLevelUp();
        SingletonObject<SoulMediator>.GetInst().CancleAutoLevelUp();
        SingletonBehaviour<ClientMain>.GetInstance().SetGameState(eGameState.Home);
    }

    /// <summary>
    /// Hides the show effect, opens the window with the stored tab, opens the team mediator,
    /// enables the widgets and runs the quad fade.
    /// </summary>
    private void StartEffect()
    {
        if (this.effectShowObj != null)
        {
            this.effectShowObj.SetActive(false);
        }
        this.OpenWindow();
        this.m_partnerTeamMediator.Open();
        this.EnableEvent(true);
        this.QuadTween();
    }

    /// <summary>
    /// Each transition hides the show effect, moves the stage, shows the effect again, opens the
    /// target mediator and fades the quad. Soul uses stage X -0.05, pet uses about -0.0104.
    /// </summary>
    private void PartnerToMountEffect()
    {
        if (this.effectShowObj != null)
        {
            this.effectShowObj.SetActive(false);
        }
        this.stageObject2.transform.localPosition = new Vector3(-0.05f, 1.025146f, 13.58737f);
        if (this.effectShowObj != null)
        {
            this.effectShowObj.SetActive(true);
        }
        SingletonObject<SoulMediator>.GetInst().Open();
        this.QuadTween();
    }

    private void PartnerToPetEffect()
    {
        if (this.effectShowObj != null)
        {
            this.effectShowObj.SetActive(false);
        }
        this.stageObject2.transform.localPosition = new Vector3(-0.01037598f, 1.025146f, 13.58737f);
        if (this.effectShowObj != null)
        {
            this.effectShowObj.SetActive(true);
        }
        SingletonObject<PetNewMediator>.GetInst().Open();
        this.QuadTween();
        this.stageObject2.SetActive(true);
    }

    private void MountToPetEffect()
    {
        if (this.effectShowObj != null)
        {
            this.effectShowObj.SetActive(false);
        }
        this.stageObject2.transform.localPosition = new Vector3(-0.01037598f, 1.025146f, 13.58737f);
        // Only this transition also resets the stage scale, to the 0.55 set in LoadSceneCallBack.
        this.stageObject2.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
        if (this.effectShowObj != null)
        {
            this.effectShowObj.SetActive(true);
        }
        SingletonObject<PetNewMediator>.GetInst().Open();
        this.QuadTween();
        this.stageObject2.SetActive(true);
    }

    private void PetToMountEffect()
    {
        if (this.effectShowObj != null)
        {
            this.effectShowObj.SetActive(false);
        }
        this.stageObject2.transform.localPosition = new Vector3(-0.05f, 1.025146f, 13.58737f);
        if (this.effectShowObj != null)
        {
            this.effectShowObj.SetActive(true);
        }
        SingletonObject<SoulMediator>.GetInst().Open();
        this.QuadTween();
    }
}
