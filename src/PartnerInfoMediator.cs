/*
 * Shows one partner's details in a panel: stats scaled from the player's own attributes, name, a
 * quality-coloured subtitle, description, power value, an attribute-bonus line and a rendered 3D
 * model. AddEvent looks up the UI elements once and wires the buttons. Open expects PartnerID to
 * be set beforehand; it blurs the 3D UI camera, fills the texts and builds the model. Close
 * releases the model and the blur and restores the panel depths. Two overlapping cards,
 * description and skill, swap front and back through a two-phase rotation tween. Each phase's
 * finish callback starts the next, and m_bAnimationFinish blocks new flips until the last phase
 * ends.
 */
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class PartnerInfoMediator : BaseMediator
{
    /// <summary>
    /// Names the card that the next flip brings to the front; ChanageCard reads it to choose the
    /// tween direction.
    /// </summary>
    enum ViewType
    {
        PartnerDesc,
        Skill,
    }

    //外部设置的同伴ID
    public uint PartnerID;
    private CLabel m_labHP;
    private CLabel m_labGongJi;
    private CLabel m_labFangYu;

    private CButton m_btnClose;
    private CButton m_btnSelect;
    private GameObject m_fightobj;
    private GameObject m_nofightobj;

    private CButton m_btnSkillInfo;
    private CButton m_btnPartnerInfo;
    private CDynamicComponent m_cdynamicSkill;
    public CDynamicComponent cdynamicSkill
    {
        get { return m_cdynamicSkill; }
    }
    //形象3D
    private CUITexture m_avatarRender;
    private PartnerLoading m_avatloading;

    private List<uint> m_skillIDList = new List<uint>();

    private CLabel m_labName;
    private CLabel m_labName2;
    private CLabel m_labGS;
    private CLabel m_labAddAttr;
    private UIPanel m_partnerDesc;
    private UIPanel m_partnerSkill;
    private Camera imageCamera;
    /// <summary>
    /// Label colour captured in AddEvent, so InitPartnerInfo can restore it after a red line for a
    /// partner that is not owned.
    /// </summary>
    private Color m_startColor;
    private CLabel m_labPartnerDesc;
    private ViewType m_viewType;
    /// <summary>
    /// Card panel depths as first recorded in Open; they are meaningful only while m_depthSaved is
    /// true.
    /// </summary>
    private int m_descDepth;
    private int m_skillDepth;
    private bool m_depthSaved;
    private UITweenControl<TweenPosition> m_positonContorl;
    private UITweenControl<TweenRotation> m_rotaionContorl;

    /// <summary>
    /// Text ids for the subtitle, indexed by quality minus one, so quality must be 1 to 4; quality
    /// 3 uses 9920012.
    /// </summary>
    private uint[] m_namedesc = new uint[] { 9920010, 9920011, 9920012, 9920013 };
    /// <summary>
    /// Subtitle colours paired one to one with m_namedesc and also indexed by quality minus one.
    /// </summary>
    private Color[] m_namedesccolor = new Color[] { new Color(0.7764706f,0.59607846f,0.49803922f), new Color(0.45490196f, 0.8784314f, 1.0f), new Color(1.0f, 0.62352943f, 0.13333334f), new Color(0.07058824f, 0.14901961f, 0.9843137f) };
    /// <summary>
    /// Caches each element by its name in the panel and binds the handlers; an element of another
    /// type would give null from the as cast.
    /// </summary>
    protected override void AddEvent()
    {
        base.AddEvent();

        m_cdynamicSkill = panel.GetElementBase("(DynamicComponent)huobanskill") as CDynamicComponent;
        m_labName = panel.GetElementBase("(Label)name") as CLabel;
        m_labName2 = panel.GetElementBase("(Label)namedesc") as CLabel;
        m_labHP = panel.GetElementBase("(Label)hpnum") as CLabel;
        m_labGongJi = panel.GetElementBase("(Label)acttctnum") as CLabel;
        m_labFangYu = panel.GetElementBase("(Label)dennum") as CLabel;
        m_btnClose = panel.GetElementBase("(Button)fullscreen") as CButton;
        m_btnClose.SetFullScreenButton();
        m_btnClose.SetClickDelegate(Close);
        m_labPartnerDesc = panel.GetElementBase("(Label)desc") as CLabel;
        m_avatarRender = panel.GetElementBase("(Texture)partner") as CUITexture;
        m_labGS = panel.GetElementBase("(Label)fightvalue") as CLabel;
        m_btnSelect = panel.GetElementBase("(Button)selectbattle") as CButton;
        m_fightobj = m_btnSelect.ElementObj.transform.FindChild("fight").gameObject;
        m_nofightobj = m_btnSelect.ElementObj.transform.FindChild("nofight").gameObject;
        m_btnSelect.SetClickDelegate(onSelectClick);
        m_btnSelect.SetActive(false);

        m_btnPartnerInfo = panel.GetElementBase("(Button)desc") as CButton;
        // The description card's button requests the skill view, and the skill card's button
        // requests the description view.
        m_btnPartnerInfo.SetClickDelegate(onViewSkill);
        m_partnerDesc = m_btnPartnerInfo.ElementObj.GetComponent<UIPanel>();

        m_btnSkillInfo = panel.GetElementBase("(Button)skillinfo") as CButton;
        m_btnSkillInfo.SetClickDelegate(onViewDesc);
        m_partnerSkill = m_btnSkillInfo.ElementObj.GetComponent<UIPanel>();
        m_labAddAttr = panel.GetElementBase("(Label)shuxingtip") as CLabel;
        // Camera of the 3D UI root that Open blurs; GameObject.Find returns null when no object
        // has this path, and GetComponent would then throw.
        imageCamera = GameObject.Find("UIRoot(3D)(3)/UICamera").GetComponent<Camera>();

        // 默认俩个卡牌反过来
        m_btnPartnerInfo.ElementObj.transform.localEulerAngles = new Vector3(0, 0, 0.0f);
        // The skill card starts tilted 8 degrees behind the upright description card; these angles
        // match startQuaternion and targetQuation used by the flip tweens.
        m_btnSkillInfo.ElementObj.transform.localEulerAngles = new Vector3(0, 0, -8.0f);

        m_startColor = m_labAddAttr.GetColor();
        m_positonContorl = panel.GetTweenPosition();
        m_rotaionContorl = panel.GetTweenRotation();
    }

    /// <summary>
    /// Ignored while a flip is running; otherwise it marks a flip as started, so onMoveFinish must
    /// run before another click is accepted.
    /// </summary>
    void onViewDesc(CButton source = null)
    {
        if (!m_bAnimationFinish)
        {
            return;
        }
        m_bAnimationFinish = false;
        m_viewType = ViewType.PartnerDesc;
        ChanageCard();
    }

    /// <summary>
    /// Same guard as onViewDesc, but it brings the skill card to the front.
    /// </summary>
    void onViewSkill(CButton source = null)
    {
        if (!m_bAnimationFinish)
        {
            return;
        }
        m_bAnimationFinish = false;
        m_viewType = ViewType.Skill;
        ChanageCard();
    }

    /// <summary>
    /// Length of a full flip in seconds; each of its two phases takes half, 0.25 s with this value.
    /// </summary>
    private float m_rotationTime = 0.5f;

    //动画结束标识
    private bool m_bAnimationFinish;


    private Vector3 m_currentPositon = new Vector3(-121.0f, -158.0f, 0.0f);
    private Vector3 m_endPositon = new Vector3(-121.0f, -158.0f, 200.0f);
    private Vector3 m_leftPosition = new Vector3(-41.0f, -158.0f, 200.0f);
    private Vector3 m_rightPosition = new Vector3(-201.0f, -158.0f, 0.0f);
    private Quaternion startQuaternion = Quaternion.Euler(new Vector3(0, 0, -8));
    private Quaternion targetQuation = Quaternion.Euler(new Vector3(0, 0, 0));
    /// <summary>
    /// Fan-out angles for the first phase: one card swings to +16 degrees and the other to -16, so
    /// they separate before their depths swap.
    /// </summary>
    private Quaternion m_leftQuaternion = Quaternion.Euler(new Vector3(0, 0, 16));
    private Quaternion m_rightQuaternion = Quaternion.Euler(new Vector3(0, 0, -16));

    /// <summary>
    /// First phase of a flip: the card leaving the front tilts from 0 to +16 degrees and the other
    /// from -8 to -16, each over half of m_rotationTime. The old finish callback is cleared before
    /// the tweens start, and the half-way handler is attached after both begin.
    /// </summary>
    void ChanageCard()
    {
        switch (m_viewType)
        {
            case ViewType.PartnerDesc:
                {
                    m_rotaionContorl.RemoveEventDelegate();
                    m_rotaionContorl.SetFinishDelegate(null, true);
                    m_rotaionContorl.Begin(m_btnSkillInfo.ElementObj, targetQuation, m_leftQuaternion, m_rotationTime / 2, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
                    m_rotaionContorl.Begin(m_btnPartnerInfo.ElementObj, startQuaternion, m_rightQuaternion, m_rotationTime / 2, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
                    m_rotaionContorl.SetFinishDelegate(onViewPartnerInfoHalf, true);
                }
                break;
            case ViewType.Skill:
                {
                    m_rotaionContorl.RemoveEventDelegate();
                    m_rotaionContorl.SetFinishDelegate(null, true);
                    m_rotaionContorl.Begin(m_btnPartnerInfo.ElementObj, targetQuation, m_leftQuaternion, m_rotationTime / 2, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
                    m_rotaionContorl.Begin(m_btnSkillInfo.ElementObj, startQuaternion, m_rightQuaternion, m_rotationTime / 2, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
                    m_rotaionContorl.SetFinishDelegate(onViewSkillHalf, true);
                }
                break;
        }
    }

    /// <summary>
    /// Second phase toward the skill view. Raising the skill panel by 3 and lowering the
    /// description panel by 3 changes their draw order while the cards are furthest apart. Both
    /// cards then rotate back with their roles swapped, so the skill card ends upright at 0 and the
    /// description card at -8.
    /// </summary>
    void onViewSkillHalf()
    {
        m_partnerSkill.depth += 3;
        m_partnerDesc.depth -= 3;
        m_rotaionContorl.RemoveEventDelegate();
        m_rotaionContorl.SetFinishDelegate(null, true);
        m_rotaionContorl.Begin(m_btnPartnerInfo.ElementObj, m_leftQuaternion, startQuaternion, m_rotationTime / 2, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
        m_rotaionContorl.Begin(m_btnSkillInfo.ElementObj, m_rightQuaternion, targetQuation, m_rotationTime / 2, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
        m_rotaionContorl.SetFinishDelegate(onMoveFinish, true);
    }


    /// <summary>
    /// Mirror of onViewSkillHalf that puts the description card in front and upright again.
    /// </summary>
    void onViewPartnerInfoHalf()
    {
        m_partnerDesc.depth += 3;
        m_partnerSkill.depth -= 3;
        m_rotaionContorl.RemoveEventDelegate();
        m_rotaionContorl.SetFinishDelegate(null, true);
        m_rotaionContorl.Begin(m_btnSkillInfo.ElementObj, m_leftQuaternion, startQuaternion, m_rotationTime / 2, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
        m_rotaionContorl.Begin(m_btnPartnerInfo.ElementObj, m_rightQuaternion, targetQuation, m_rotationTime / 2, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
        m_rotaionContorl.SetFinishDelegate(onMoveFinish, true);
    }

    /// <summary>
    /// Last callback of both flip chains; only here do card clicks become accepted again.
    /// </summary>
    void onMoveFinish()
    {
        m_bAnimationFinish = true;
    }

    void onSelectClick(CButton source = null)
    {
    }

    /// <summary>
    /// Applies a blur with fixed parameters and fills the panel from PartnerID. The animation flag
    /// is set true, so the first click can flip.
    /// </summary>
    public override void Open()
    {
        base.Open();
        SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(imageCamera, eImageEffect.FastBlur, 0);
        SingletonObject<ImageEffectManager>.GetInst().SetFastBlurParam(1, 3, 0.25f);

        InitPanel();
        m_bAnimationFinish = true;
        // Depths change on every open; Close puts back the values recorded here.
        if (!m_depthSaved)
        {
            m_descDepth = m_partnerDesc.depth;
            m_skillDepth = m_partnerSkill.depth;
            m_depthSaved = true;
        }
        m_partnerDesc.depth = m_descDepth;
        m_partnerSkill.depth = m_skillDepth;
        // The description card starts in front: with recorded depths of 10 and 10, it sits at 13
        // and the skill card at 7.
        m_partnerDesc.depth += 3;
        m_partnerSkill.depth -= 3;
    }

    void InitPanel()
    {
        InitPartnerInfo();
        InitAvatar();
    }

    /// <summary>
    /// Returns early without touching any text when PartnerID is 0 or has no static config entry.
    /// </summary>
    void InitPartnerInfo()
    {
        if (PartnerID == 0)
        {
            return;
        }
        CPlayer player = SingletonObject<CPlayer>.GetInst();

        PartnerSortItem info = SingletonObject<PartnerManager>.GetInst().GetPartnerInfo(PartnerID);

        CPartnerLoader pinfo = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(PartnerID);
        if (pinfo == null)
        {
            Debug.LogError("Can not find partner ID " + PartnerID);
            return;
        }
        //名称
        m_labName.Text = pinfo.name;

        //基本属性
        if (pinfo != null)
        {
            // Stat tables are indexed by partner level minus one and hold ten-thousandths of the
            // player's stat: an hp entry of 2500 with a player max HP of 8000 gives 2500 / 10000 *
            // 8000 = 2000.
            m_labHP.Text = Mathf.RoundToInt(pinfo.hp[info.info.uiPartnerLv - 1] / 10000.0f * player.GetPlayerAttr().nMaxHp).ToString();
            m_labGongJi.Text = Mathf.RoundToInt(pinfo.phyattack[info.info.uiPartnerLv - 1] / 10000.0f * player.GetPlayerAttr().nAttack).ToString();
            m_labFangYu.Text = Mathf.RoundToInt(pinfo.phydefense[info.info.uiPartnerLv - 1] / 10000.0f * player.GetPlayerAttr().nDefence).ToString();
        }

        //属性增加等级描述
        string result = string.Empty;
        bool bHave = false;
        bool bHaveMyPartner = false;
        // First pass: bHaveMyPartner becomes true only when this exact PartnerID is in the owned
        // list.
        List<PartnerSortItem> partnerList = SingletonObject<PartnerManager>.GetInst().PartnerList();
        for (int i = 0, max = partnerList.Count; i < max; ++i)
        {
            if (partnerList[i].uiPartnerId == PartnerID)
            {
                bHaveMyPartner = true;
                break;
            }
        }

        // Second pass compares all digits but the last, then the last digit: for PartnerID 10023,
        // an owned 10025 sets bHave, while 10021 or 20025 do not.
        for (int i = 0, max = partnerList.Count; i < max; ++i)
        {
            uint nPartnerID = partnerList[i].uiPartnerId;
            //id除以十得整部分相等的为卡牌加阶不同星级id
            if (nPartnerID.ToString().Substring(0, nPartnerID.ToString().Length - 1) == PartnerID.ToString().Substring(0, PartnerID.ToString().Length - 1))
            {
                int myPartnerIDEnd = int.Parse(nPartnerID.ToString().Substring(nPartnerID.ToString().Length - 1, 1));
                int PartnerIDEnd = int.Parse(PartnerID.ToString().Substring(PartnerID.ToString().Length - 1, 1));
                //星级比拥有卡牌星级大
                if (myPartnerIDEnd > PartnerIDEnd)
                {
                    bHave = true;
                    break;
                }
            }
        }

        // Owned partners get the normal colour and either text 9920015, when a higher-star variant
        // is owned, or the bonus attributes from addPropertyID. Partners not owned get text
        // 9920016 in red.
        if (bHaveMyPartner)
        {
            m_labAddAttr.SetColor(m_startColor);
            if (bHave)
            {
                result = CGUITextLoader.GetText(9920015);
            }
            else
            {
                CTechLoader infoTech = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(pinfo.addPropertyID);
                if (infoTech != null)
                {
                    foreach (var v in CTechLoader.GetTechNameAndValueDic(infoTech))
                    {
                        // Each name and value are joined by two spaces, with no separator between
                        // successive pairs.
                        result += v.Key + "  " + v.Value;
                    }
                }
                else
                {
                    Debug.LogError("can't loader tech,id:" + pinfo.addPropertyID);
                }
            }
        }
        else
        {
            m_labAddAttr.SetColor(Color.red);
            result = CGUITextLoader.GetText(9920016);
        }

        m_labAddAttr.Text = result;
        // Each '#' in the configured description is shown as a comma.
        m_labPartnerDesc.Text = pinfo.desc.Replace('#', ',');
        int nQuality = pinfo.quality;
        // Quality selects both the subtitle text and its colour; a quality outside 1 to 4 throws
        // IndexOutOfRangeException.
        m_labName2.Text = CGUITextLoader.GetTextS(m_namedesc[nQuality - 1], pinfo.namedesc);
        m_labName2.SetColor(m_namedesccolor[nQuality - 1]);

        SetGsvalue();

        m_cdynamicSkill.RepositionNow(true);
    }

    /// <summary>
    /// The power value comes from PartnerManager for PartnerID, not from PartnerSortItem.gsvalue.
    /// </summary>
    private void SetGsvalue()
    {
        string gsvalue = SingletonObject<PartnerManager>.GetInst().GetPartnerGS(PartnerID).ToString();
        m_labGS.Text = gsvalue;
    }

    /// <summary>
    /// A new PartnerLoading is built on every Open and released in Close. The model is placed at
    /// (-1000, -1000, 0) with its camera at local (1.11, 0, -1.42), and m_avatarRender is handed to
    /// it through SetUITexture.
    /// </summary>
    void InitAvatar()
    {
        if (PartnerID == 0)
        {
            return;
        }
        m_avatloading = new PartnerLoading(true, false);
        m_avatloading.Init();
        m_avatloading.CreatPartner(PartnerID);
        m_avatloading.SetPosition(new Vector3(-1000f, -1000f, 0f));
        m_avatloading.GetCamera.transform.localPosition = new Vector3(1.11f, 0, -1.42f);
        m_avatloading.Depth = 40;
        m_avatloading.SetUITexture = m_avatarRender;
    }

    /// <summary>
    /// Clears the texture, then releases the model and nulls it so a second Close skips it. It then
    /// removes the blur, empties the skill list and resets the view to description before the base
    /// close.
    /// </summary>
    public override void Close(CButton source = null)
    {
        if (m_avatarRender != null)
        {
            m_avatarRender.ResetTexture();
        }
        if (m_avatloading != null)
        {
            m_avatloading.Release(eObjectDestroyType.Memory);
            m_avatloading = null;
        }
        SingletonObject<ImageEffectManager>.GetInst().CloseEffect();
        SingletonObject<ImageEffectManager>.GetInst().Release();
        m_cdynamicSkill.ClearItem();
        m_viewType = ViewType.PartnerDesc;
        // Clearing m_depthSaved makes the next Open record the depths again instead of reusing
        // these.
        if (m_depthSaved)
        {
            m_partnerDesc.depth = m_descDepth;
            m_partnerSkill.depth = m_skillDepth;
            m_depthSaved = false;
        }
        base.Close(source);
    }
}
