/*
 * Builds the local player's card in the arena UI and a 3D model of that player's avatar. The
 * constructor adds a card panel through the mediator and fills the name, GS and rank labels. It
 * places the panel on screen once through an ArenaUpdateComponent, then starts loading the avatar.
 * Loading runs as a chain of callbacks: LoadAvatarCompleted sets m_myTrans and then requests the
 * animator asset and both weapons, whose callbacks attach them to the model. RefreshSelfRank can
 * later redraw the rank label and frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

    [LuaCallCSharp(Gen = GenFlag.No)]
    [Hotfix(Flag = HotfixFlag.Stateless)]
    public class ArenaSelfComponent
    {
        private ArenaMediator marenaMediator;
        CLabel m_labName;
        CLabel m_labGS;
        CLabel m_labPaiming;
        CSprite m_spFrame;
        CButton m_btnSelectCard;
        public CPanel panel;
        /// <summary>
        /// World position of the avatar, used both as the point the card is placed over and as the
        /// model's born position.
        /// </summary>
        public Vector3 bronPos;
        GameObject bronPartObj;
        CPlayer mcPlayer;
        public CObject m_selfObj;
        Transform m_myTrans;
        CPlayerLoader m_pPlayerLoader;
        public CObject m_pLeftWeaponObject;
        public CObject m_pRightWeaponObject;
        protected CAnimator m_pAnimator;
        public ArenaUpdateComponent arenaUpdatePos;
        private Vector3[] m_rankVecs = new Vector3[6] { new Vector3(-106, -241, 0), new Vector3(-135, -241, 0), new Vector3(-170, -241, 0), new Vector3(-196, -241, 0), new Vector3(-228, -241, 0), new Vector3(-252, -241, 0) };

        public ArenaSelfComponent(ArenaMediator mediator,uint rank, Vector3 bronpos, GameObject bronpart)
        {
            marenaMediator = mediator;
            bronPos = bronpos;
            bronPartObj = bronpart;

            panel = marenaMediator.cDynamicPlayerCardComponent.AddItem("component_matchcard", true);
            m_labName = panel.GetElementBase("(Label)playername") as CLabel;
            m_labPaiming = panel.GetElementBase("(Label)paiming") as CLabel;
            m_labGS = panel.GetElementBase("(Label)playergsvalue") as CLabel;
            m_spFrame = panel.GetElementBase("(Sprite)paimingframe") as CSprite;
            m_btnSelectCard = panel.GetElementBase("(Button)selectplayer") as CButton;

            // The select button's UIButtonScale, when present, is switched off so the button does
            // not scale as it is pressed.
            UIButtonScale comp = m_btnSelectCard.ElementObj.GetComponent<UIButtonScale>();
            if (comp != null)
            {
                comp.enabled = false;
            }

            mcPlayer = SingletonObject<CPlayer>.GetInst();

            m_labName.Text = Common.SetPlayerName(mcPlayer.GetHomeAvatarInfo().szPlayerName);
            // The GS label is text 9999056 followed by the sum of both GS values; for example,
            // 1200 + 300 appends "1500".
            m_labGS.Text = CGUITextLoader.GetText(9999056) + (mcPlayer.GetPlayerGS() + mcPlayer.GetFightYongbingGS()).ToString();

            SetRank(rank);

            // Reuses an ArenaUpdateComponent already on the panel object, or adds one. All three
            // fields are set before SetPostiton because UpdatePosition reads npcPos, panel and
            // worldCamera.
            arenaUpdatePos = panel.ElementObj.GetComponent<ArenaUpdateComponent>();
            if (arenaUpdatePos == null)
            {
                arenaUpdatePos = panel.ElementObj.AddComponent<ArenaUpdateComponent>();
            }
            arenaUpdatePos.enabled = true;
            arenaUpdatePos.npcPos = bronpos;
            arenaUpdatePos.panel = panel;
            arenaUpdatePos.worldCamera = SingletonObject<CCamera>.GetInst().GetCamera();
            arenaUpdatePos.SetPostiton();
            // The component is disabled right after the single SetPostiton call, so its Update
            // does not move the panel every frame and the card stays where it was first placed.
            arenaUpdatePos.enabled = false;

            InitAvatarModel();
        }

        /// <summary>
        /// Ranks 1 to 2000 activate the label and show text 9999063 followed by the number. A rank
        /// of 0 or above 2000 shows text 9999059 and leaves the label's active state as it was.
        /// Ranks 1 to 3 pick the frames "paiming01" to "paiming03" (rank 2 gives "paiming02");
        /// every other rank uses "paiming".
        /// </summary>
        private void SetRank(uint rank)
        {
            if (rank == 0 || rank > 2000)
            {
                m_labPaiming.Text = CGUITextLoader.GetText(9999059);
            }
            else
            {
                m_labPaiming.SetActive(true);
                m_labPaiming.Text = CGUITextLoader.GetText(9999063) + rank.ToString();
            }

            if (rank > 0 && rank < 4)
            {
                m_spFrame.spriteName = "paiming0" + rank.ToString();
            }
            else
            {
                m_spFrame.spriteName = "paiming";
            }
            m_spFrame.MakePixelPerfect();
        }

        /// <summary>
        /// Does nothing without home avatar info. The player loader is looked up only for a nonzero
        /// uiPlayerJob and is kept for LoadAvatarCompleted, which reads the animator path from it.
        /// The model is created only when uiClothesID is nonzero, its loader exists and the first
        /// path is not "0"; completion is reported through CallBack.
        /// </summary>
        public void InitAvatarModel()
        {
            if (mcPlayer.GetHomeAvatarInfo() != null)
            {
                if (mcPlayer.GetHomeAvatarInfo().uiPlayerJob != 0)
                {
                    m_pPlayerLoader = SingletonObject<CStaticDownload<CPlayerLoader>>.GetInst().GetStaticInfo(mcPlayer.GetHomeAvatarInfo().uiPlayerJob);
                }
                if (mcPlayer.GetHomeAvatarInfo().uiClothesID != 0)
                {
                    CEquipLoader pAvatarLoader = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(mcPlayer.GetHomeAvatarInfo().uiClothesID);
                    if (pAvatarLoader != null)
                    {
                        List<string> avatarPath = pAvatarLoader.GetPath();
                        if (avatarPath.Count > 0 && avatarPath[0] != "0")
                        {
                            m_selfObj = new CObject(avatarPath[0]);
                            m_selfObj.Layer = DEFINE.HOMEAVATAR_LAYER;
                            // The object name is the account ID, "//", then the player name, for
                            // example "123//abc".
                            m_selfObj.Name = mcPlayer.GetHomeAvatarInfo().m_llAccountID + "//" + mcPlayer.GetHomeAvatarInfo().szPlayerName;
                            m_selfObj.CallBack = LoadAvatarCompleted;
                            m_selfObj.IsMemoryFactory = true;
                            m_selfObj.ObjectType = eObjectType.HomeAvatar;
                            m_selfObj.BornPosition = bronPos;
                            m_selfObj.LoadObject();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Casting int to uint makes a negative rank wrap above 2000. For example, -1 becomes
        /// 4294967295, so SetRank shows the out-of-range text with the plain frame.
        /// </summary>
        public void RefreshSelfRank(int rank)
        {
            SetRank((uint)rank);
        }

        /// <summary>
        /// m_myTrans is set first because the weapon and animator callbacks return early while it
        /// is null. The model is parented beside the mediator's slefmodel, doubled in scale and
        /// given a fixed local position.
        /// </summary>
        void LoadAvatarCompleted(GameObject o, params object[] args)
        {
            m_myTrans = o.transform;
            m_myTrans.transform.parent = marenaMediator.slefmodel.transform.parent;
            m_myTrans.transform.localScale = new Vector3(2f, 2f, 2f);
            m_myTrans.transform.localPosition = new Vector3(-1.19f, -0.95f, 17.74f);

            CharacterController pCharacterCtrl = o.GetComponent<CharacterController>();
            if (null != pCharacterCtrl)
            {
                pCharacterCtrl.enabled = false;
            }

            // LoadAnimatorCtrl receives the loaded animator asset and finishes the model's
            // animation setup.
            string sPath = m_pPlayerLoader.GetAmimatorPath();
            LoadHelp.LoadObject(String.Empty, sPath, ThreadPriority.Normal, this.LoadAnimatorCtrl);

            // Weapon path index 0 is the left weapon and index 1 the right; an entry of "0" means
            // no weapon for that hand.
            CEquipLoader pWeaponLoader = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(mcPlayer.GetHomeAvatarInfo().uiWeaponID);
            if (pWeaponLoader != null)
            {
                List<string> weaponPath = pWeaponLoader.GetPath();
                if (!weaponPath[0].Equals("0") )
                {
                    m_pLeftWeaponObject = new CObject(weaponPath[0]);
                    m_pLeftWeaponObject.CallBack = LoadLeftWeaponCompleted;
                    m_pLeftWeaponObject.IsMemoryFactory = true;
                    m_pLeftWeaponObject.ObjectType = eObjectType.Weapon;
                    m_pLeftWeaponObject.LoadObject();
                }
                if (!weaponPath[1].Equals("0"))
                {
                    m_pRightWeaponObject = new CObject(weaponPath[1]);
                    m_pRightWeaponObject.CallBack = LoadRightWeaponCompleted;
                    m_pRightWeaponObject.IsMemoryFactory = true;
                    m_pRightWeaponObject.ObjectType = eObjectType.Weapon;
                    m_pRightWeaponObject.LoadObject();
                }
            }

            // The skinned-mesh outline variant is used for the body; the weapon callbacks use the
            // MeshRender variant.
            DynamicShader.SetMaterialToToonOutline(o, eNpcRenderType.SkinMeshRender);
        }

        /// <summary>
        /// If the model transform is not set, the loaded weapon is destroyed back to memory instead
        /// of being attached. Otherwise it is parented to bone "Bip01_Prop2" and its local
        /// transform is reset so it sits exactly on the bone.
        /// </summary>
        void LoadLeftWeaponCompleted(GameObject o, params object[] args)
        {
            if (m_myTrans == null)
            {
                m_pLeftWeaponObject.DestroyGameObject(eObjectDestroyType.Memory);
                return;
            }

            o.transform.parent = Common.GetBone(m_myTrans, "Bip01_Prop2");
            o.transform.localPosition = Vector3.zero;
            o.transform.localRotation = Quaternion.identity;
            o.transform.localScale = Vector3.one;

            DynamicShader.SetMaterialToToonOutline(o, eNpcRenderType.MeshRender);
        }

        /// <summary>
        /// Mirrors LoadLeftWeaponCompleted, but uses m_pRightWeaponObject and bone "Bip01_Prop1".
        /// </summary>
        void LoadRightWeaponCompleted(GameObject o, params object[] args)
        {
            if (m_myTrans == null)
            {
                m_pRightWeaponObject.DestroyGameObject(eObjectDestroyType.Memory);
                return;
            }

            o.transform.parent = Common.GetBone(m_myTrans, "Bip01_Prop1");
            o.transform.localPosition = Vector3.zero;
            o.transform.localRotation = Quaternion.identity;
            o.transform.localScale = Vector3.one;

            DynamicShader.SetMaterialToToonOutline(o, eNpcRenderType.MeshRender);
        }

        /// <summary>
        /// The controller and avatar are copied from the loaded asset's Animator only when the
        /// model has no Animator of its own; an existing one keeps its setup. "idle" is played in
        /// both cases. An asset without an Animator logs an error and returns before anything is
        /// played.
        /// </summary>
        void LoadAnimatorCtrl(string interim, UnityEngine.Object asset)
        {
            if (null == m_myTrans)
            {
                return;
            }

            GameObject obj = asset as GameObject;

            Animator pAnimator= obj.GetComponent<Animator>();

            if (pAnimator == null)
            {
                Debug.LogError(" can not find animator source: " + obj.name);
                return;
            }

            Animator pAnimator2 = m_myTrans.GetComponent<Animator>();
            if (null == pAnimator2)
            {
                pAnimator2 = m_myTrans.gameObject.AddComponent<Animator>();
                pAnimator2.runtimeAnimatorController = pAnimator.runtimeAnimatorController;
                pAnimator2.avatar = pAnimator.avatar;
                pAnimator2.applyRootMotion = false;
            }

            pAnimator2.Play("idle");
        }

    }

    /// <summary>
    /// Keeps a UI panel over a world point; Update repeats the placement every frame only while
    /// enabled and while both panel and worldCamera are set.
    /// </summary>
    [LuaCallCSharp(Gen = GenFlag.No)]
    [Hotfix(Flag = HotfixFlag.Stateless)]
    public class ArenaUpdateComponent : MonoBehaviour
    {
        public Camera worldCamera;
        public CPanel panel;
        public Vector3 npcPos;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (panel != null && worldCamera != null)
            {
                UpdatePosition();
            }
        }

        /// <summary>
        /// The point is raised 2 units above npcPos. The screen y is flipped to a top-left origin
        /// and scaled to 1136x640. For example, on a 1920x1080 screen a point projected to (960,
        /// 270) becomes (960, 810), giving fractions 0.5 and 0.75 and a position of (568, 480).
        /// </summary>
        private void UpdatePosition()
        {
            Vector3 pos = new Vector3(npcPos.x, npcPos.y + 2, npcPos.z);

            Vector3 target = worldCamera.WorldToScreenPoint(pos);
            Vector3 screenPos = new Vector3(target.x, Screen.height - target.y, target.z);
            float fractionX = screenPos.x / Screen.width;
            float fractionY = screenPos.y / Screen.height;

            Vector2 vec = new Vector2(fractionX * 1136, fractionY * 640);

            panel.Position = vec;
        }

        public void SetPostiton()
        {
            UpdatePosition();
        }
    }
