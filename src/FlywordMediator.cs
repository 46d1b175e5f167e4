/*
 * Shows floating combat text: damage, healing, critical and miss numbers drawn from per-glyph
 * textures, along with a combo counter, gold-pickup items, a throttled critical camera effect and
 * the end-of-battle sequence. preload requests the glyph textures into m_flywordDict, keyed by
 * name. CreateFlyword and CreateWordType choose a FlyWordType, and GetFlywordObj takes an object
 * from FlywordFactory and writes one texture per glyph into its mesh materials. The attached
 * Flyword_damage or Flyword_bingo then calls back, and the object is handed back to the factory.
 * The combo elements are looked up once in AddEvent and reused by Open, CreateComboWord,
 * UpdatePanel and the combo fade callbacks, and the combos field carries the display threshold
 * between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using XLua;


/// <summary>
/// Chooses the prefab, the texture-key prefix and the animation component for one floating word;
/// None is -1 and the rest count up from 0.
/// </summary>
public enum FlyWordType
{
    None = -1,
    RoleDamage = 0, //角色伤害
    MonsterDamage,  //怪物伤害
    RoleCritDamage, //角色暴击
    MonsterCritDamage,//怪物暴击
    RoleDodgeWord,  //角色闪避
    MonsterDodgeWord, //怪物闪避
    ComboWord,        //连击飘字
    Heading,        //治疗伤害
    ResultWord,     //胜负飘字
    GoldItem,       //获得金币和道具
}

[Hotfix]
[LuaCallCSharp]
public class FlywordMediator : BillboardMediator
{
    string spriteName = string.Empty;
    public delegate void OnFlywordTypeDelegate(FlyWordType tpye = FlyWordType.None);
    private UIAtlas wordAtlas=null;
    private FlyWordControl control;

    private CLabel wordText = null;
    private CSprite hitType=null;
    private CSprite resultSprite=null;
    private CSprite m_csLoseSprite = null;
    private CSprite goldSprite = null;
    private CLabel goldText = null;
    private bool m_bIsWon;
    private CSprite comboTitle=null;
    private CSprite[] comboSprites=null;
    /// <summary>
    /// Number of combo digit slots; CreateComboWord caps counts at 9999 so that every digit fits.
    /// </summary>
    private const int maxComboshowNUM = 4;
    /// <summary>
    /// Display threshold: a combo count is shown only when it is at least this value. It starts at
    /// 2, is raised to each count shown and is reset to 2 by OnComboBreakFinish. So after 5 is
    /// shown, a later call with 3 shows nothing.
    /// </summary>
    private int combos = 2;
    private GameObject comboObj=null;

    private GameObject comboComponent=null;
    private GameObject rusultComponent = null;
    private GameObject m_goLoseComponent = null;

    private TweenScale comboScale=null;
    public Timer cirtParticle=null;

    public OnFlywordTypeDelegate flywordDelegate;

	/// <summary>
	/// Filled asynchronously by LoadTexCompleted under names such as "flyword_crit7" or
	/// "flyword_role_damage-"; GetFlywordObj skips any key that has not arrived yet.
	/// </summary>
	private Dictionary<string, Texture2D> m_flywordDict = new Dictionary<string, Texture2D>();
	/// <summary>
	/// Passed to the Show property of each new word; set true in AddEvent and changed through
	/// ShowFlyWord.
	/// </summary>
	private bool m_bShowFlyWord = false;
    /// <summary>
    /// Reused scratch list of digits, most significant first; GetFlyWord clears it on every call,
    /// and GetFlywordObj uses it before returning.
    /// </summary>
    private List<int> m_indexList = new List<int>();

	public FlywordMediator()
		: base("(DynamicComponent)flyword")
	{
	}
	/// <summary>
	/// Hides the parent containers of the result, lose and combo sprites, so none of them is
	/// visible until triggered.
	/// </summary>
	protected override void AddEvent()
	{
		base.AddEvent();

        resultSprite = panel.GetElementBase("(Sprite)result") as CSprite;
        m_csLoseSprite = panel.GetElementBase("(Sprite)lose") as CSprite;
        // The sprite's parent is what gets toggled, so each sprite keeps its own active state.
        m_goLoseComponent = m_csLoseSprite.ElementObj.transform.parent.gameObject;
        m_goLoseComponent.SetActive(false);
        rusultComponent = resultSprite.ElementObj.transform.parent.gameObject;
        rusultComponent.SetActive(false);

        comboTitle = panel.GetElementBase("(Sprite)combotitle") as CSprite;
        comboComponent = comboTitle.ElementObj.transform.parent.gameObject;
        comboComponent.SetActive(false);

        // Binds the four digit slots "(Sprite)combo_00" to "(Sprite)combo_03" and blanks each one.
        comboSprites = new CSprite[maxComboshowNUM];
        for (int i = 0; i < comboSprites.Length; i++)
        {
            comboSprites[i] = panel.GetElementBase("(Sprite)combo_0"+ i.ToString()) as CSprite;
            comboSprites[i].SetSprite(string.Empty);
        }
        // Shared parent of the digit slots; CreateComboWord scales it for the bounce and
        // OnComboAlphaFinish restores its scale.
        comboObj = comboSprites[0].ElementObj.transform.parent.gameObject;





	    m_bShowFlyWord = true;


        
	}

	public override void Open()
	{
		base.Open();

        // base.Open may leave the panel closed, so the sprites are reloaded only when it actually
        // opened: blank digits and the combo title from "atlas_ui_battles_v2".
        if (IsOpen)
        {
            for (int i = 0, max = comboSprites.Length; i < max; ++i)
            {
                UITool.LoadSprite(comboSprites[i], "atlas_ui_battles_v2", string.Empty);
            }
            UITool.LoadSprite(comboTitle, "atlas_ui_battles_v2", "combo_state");
          
        }
	}

    /// <summary>
    /// Requests 46 textures: a minus sign and digits 0–9 for both role and monster damage, a plus
    /// sign and digits for healing, the crit state label, a minus sign and digits for crits, and
    /// the miss word. GetFlywordObj looks each texture up by the first argument of its request.
    /// </summary>
    public void preload()
    {
        // Returns once any texture has arrived. Calls made before the first callback still send
        // requests, and LoadTexCompleted drops the repeated keys.
        if(m_flywordDict.Count > 0)
            return;

		LoadHelp.LoadObject("flyword_role_damage-", "resources/other/flyword_avatarhit/avatarhit_-.tex", ThreadPriority.Normal, LoadTexCompleted);
		for(int i=0; i<10; ++i)
		{
            LoadHelp.LoadObject("flyword_role_damage" + i.ToString(), "resources/other/flyword_avatarhit/avatarhit_" + i.ToString() + ".tex", ThreadPriority.Normal, LoadTexCompleted);
		}

		LoadHelp.LoadObject("flyword_monster_damage-", "resources/other/flyword_monsterhit/monsterhit_-.tex", ThreadPriority.Normal, LoadTexCompleted);
		for(int i=0; i<10; ++i)
		{
            LoadHelp.LoadObject("flyword_monster_damage" + i.ToString(), "resources/other/flyword_monsterhit/monsterhit_" + i.ToString() + ".tex", ThreadPriority.Normal, LoadTexCompleted);
		}

		LoadHelp.LoadObject("flyword_heading+", "resources/other/flyword_heal/heal_+.tex", ThreadPriority.Normal, LoadTexCompleted);
		for(int i=0; i<10; ++i)
		{
            LoadHelp.LoadObject("flyword_heading" + i.ToString(), "resources/other/flyword_heal/heal_" + i.ToString() + ".tex", ThreadPriority.Normal, LoadTexCompleted);
		}

		LoadHelp.LoadObject("flyword_crit_state", "resources/other/flyword_critical/critical_state.tex", ThreadPriority.Normal, LoadTexCompleted);
		LoadHelp.LoadObject("flyword_crit-", "resources/other/flyword_critical/critical_-.tex", ThreadPriority.Normal, LoadTexCompleted);
		for(int i=0; i<10; ++i)
		{
            LoadHelp.LoadObject("flyword_crit" + i.ToString(), "resources/other/flyword_critical/critical_" + i.ToString() + ".tex", ThreadPriority.Normal, LoadTexCompleted);
		}

        LoadHelp.LoadObject("flyword_miss", "resources/other/flyword_miss/miss.tex", ThreadPriority.Normal, LoadTexCompleted);



    }

	/// <summary>
	/// The first texture stored for a key is kept and later ones are ignored; the asset is cast
	/// directly to Texture2D.
	/// </summary>
	private void LoadTexCompleted(string interim, UnityEngine.Object asset)
	{
		if(!m_flywordDict.ContainsKey(interim))
		{
			m_flywordDict.Add(interim, (Texture2D)asset);
		}
	}
 

    /// <summary>
    /// Only the numeric types are turned into digits. Every other type leaves the list empty, which
    /// sends GetFlywordObj down its single-word miss path.
    /// </summary>
    private GameObject GetFlyWord(int damage, FlyWordType type)
    {
        m_indexList.Clear();
        switch (type)
        {
            case FlyWordType.RoleDamage:
            case FlyWordType.MonsterDamage:
            case FlyWordType.RoleCritDamage:
            case FlyWordType.MonsterCritDamage:
            case FlyWordType.Heading:
                GetIndexList(m_indexList, damage);
                break;
        }

        return GetFlywordObj(type, m_indexList);
    }

    /// <summary>
    /// Peels digits off with % 10 and / 10, least significant first, then reverses the list. For
    /// 305 it adds 5, 0, 3 and ends as [3, 0, 5]. A zero or negative input adds nothing.
    /// </summary>
    private void GetIndexList(List<int> indexList, int damage)
    {
        if (damage == 0)
        {
            return;
        }
        if (indexList == null)
        {
            indexList = new List<int>();
        }
        for (int i = damage; i > 0; i = i / 10)
        {
            indexList.Add(i % 10);
        }
        indexList.Reverse();
    }

    /// <summary>
    /// Takes a pooled prefab for the type and configures its materials. The renderer order is
    /// significant: index 0 holds the sign or miss word, index 1 the digits and index 2 the crit
    /// label. Each material receives _WordCount and then one texture per glyph in
    /// _WordTex1.._WordTexN.
    /// </summary>
    private GameObject GetFlywordObj(FlyWordType type, List<int> indexList)
    {
        string prefapPath = string.Empty;
        // Types without a case here keep an empty prefab path.
        switch (type)
        {
            case FlyWordType.RoleDamage:
            case FlyWordType.MonsterDamage:
            case FlyWordType.Heading:
                prefapPath = "Flyword_damage";
                break;
            case FlyWordType.RoleDodgeWord:
            case FlyWordType.MonsterDodgeWord:
                prefapPath = "Flyword_miss";
                break;
            case FlyWordType.RoleCritDamage:
            case FlyWordType.MonsterCritDamage:
                prefapPath = "Flyword_crit";
                break;
        }

        FlywordFactory flyWordFactory = SingletonObject<FlywordFactory>.GetInst();
        GameObject go = flyWordFactory.GetMemoryObj(prefapPath);

        MeshRenderer[] meshRenders = go.GetComponentsInChildren<MeshRenderer>(true);
        // Returns null when the object has no MeshRenderer, before any material is touched.
        if (meshRenders.Length <= 0)
            return null;

        string key = string.Empty;
        // An empty digit list means the miss word; only the two dodge types configure anything on
        // this path.
        if (indexList.Count == 0)
        {
            switch (type)
            {
                case FlyWordType.RoleDodgeWord:
                case FlyWordType.MonsterDodgeWord:
                    Material material = meshRenders[0].material;

                    GameObject goMiss = meshRenders[0].gameObject;
                    if (goMiss != null)
                    {
                        goMiss.transform.localPosition = Vector3.zero;
                        material.SetInt("_WordCount", 1);

                        key = "flyword_miss";
                        if (m_flywordDict.ContainsKey(key))
                        {
                            material.SetTexture("_WordTex1", m_flywordDict[key]);
                            float scale = 0.5f;
                            // The height is fixed at 0.5 and the width keeps the texture's aspect.
                            // For a 128×64 texture: 128 × 0.5 / 64 = 1.0 wide.
                            goMiss.transform.localScale = new Vector3(m_flywordDict[key].width * scale / m_flywordDict[key].height, scale, 1);
                        }
                    }
                    break;
            }
        }
        else if (meshRenders.Length >= 2)
        {
            Material material_bg = meshRenders[0].material;
            Material material_number = meshRenders[1].material;

            GameObject goNumber_bg = meshRenders[0].gameObject;
            GameObject goNumber_number = meshRenders[1].gameObject;

            // Each glyph is 0.2 units wide, and every offset and size below is a multiple of this.
            float wordSpace = 0.2f;

            if (goNumber_number != null)
            {
                // Both crit types share one digit prefix; the digit is appended to it per glyph
                // below.
                switch (type)
                {
                    case FlyWordType.RoleDamage:
                        key = "flyword_role_damage";
                        break;
                    case FlyWordType.MonsterDamage:
                        key = "flyword_monster_damage";
                        break;
                    case FlyWordType.RoleCritDamage:
                    case FlyWordType.MonsterCritDamage:
                        key = "flyword_crit";
                        break;
                    case FlyWordType.Heading:
                        key = "flyword_heading";
                        break;
                }

                goNumber_number.transform.localPosition = Vector3.zero;
                material_number.SetInt("_WordCount", indexList.Count);
                Texture2D tex = null;
                for (int i = 0, max = indexList.Count; i < max; ++i)
                {
                    // The key is the prefix plus the digit, for example "flyword_monster_damage"
                    // followed by "7".
                    string index_key = key + indexList[i].ToString();
                    if (m_flywordDict.ContainsKey(index_key))
                    {
                        tex = m_flywordDict[index_key];
                    }
                    if (tex == null)
                    {
                        Debug.LogError("flyworld mediator SetTexture error texture is null:" + index_key);
                        continue;
                    }
                    material_number.SetTexture("_WordTex" + (i + 1).ToString(), tex);
                }
                // The width grows with the glyph count: 3 digits give 0.6 wide by 0.2 high.
                goNumber_number.transform.localScale = new Vector3(indexList.Count * wordSpace, wordSpace, 1);
            }
            if (goNumber_bg != null)
            {
                switch (type)
                {
                    case FlyWordType.RoleDamage:
                        key = "flyword_role_damage-";
                        break;
                    case FlyWordType.MonsterDamage:
                        key = "flyword_monster_damage-";
                        break;
                    case FlyWordType.RoleCritDamage:
                    case FlyWordType.MonsterCritDamage:
                        key = "flyword_crit-";
                        break;
                    case FlyWordType.Heading:
                        key = "flyword_heading+";
                        break;
                }

                // The sign sits at x = (count + 1) × 0.2 / 2, so 3 digits place it at 0.4. Its
                // width is fixed at 0.2 and its height follows the texture's aspect.
                goNumber_bg.transform.localPosition = new Vector3((indexList.Count + 1) * wordSpace / 2, 0, 0);
                material_bg.SetInt("_WordCount", 1);
                if (m_flywordDict.ContainsKey(key))
                {
                    material_bg.SetTexture("_WordTex1", m_flywordDict[key]);
                    goNumber_bg.transform.localScale = new Vector3(wordSpace, m_flywordDict[key].height * wordSpace / m_flywordDict[key].width, 1);
                }
            }
            // When the prefab has a third renderer, the crit label is placed beyond the sign at
            // three times the glyph width.
            if (meshRenders.Length >= 3)
            {
                Material material_crit = meshRenders[2].material;
                GameObject goNumber_crit = meshRenders[2].gameObject;
                float moreScale = 3;
                // For 3 digits: 0.4 + 0.2 + 0.2 × 3 / 2 = 0.9 on x, with a width of 0.6.
                goNumber_crit.transform.localPosition = new Vector3((indexList.Count + 1) * wordSpace / 2
                    + wordSpace + wordSpace * moreScale / 2, 0, 0);
                material_crit.SetInt("_WordCount", 1);
                key = "flyword_crit_state";
                if (m_flywordDict.ContainsKey(key))
                {
                    material_crit.SetTexture("_WordTex1", m_flywordDict[key]);
                    goNumber_crit.transform.localScale = new Vector3(wordSpace * moreScale, m_flywordDict[key].height * wordSpace * moreScale / m_flywordDict[key].width, 1);
                }
            }
        }
        return go;
    }

    /// <summary>
    /// Zero shows nothing, a positive value shows as healing and a negative value as damage. The
    /// target's NpcGroup decides between the role and monster variants. The magnitude is shown
    /// without a sign digit, since the sign comes from the sign texture.
    /// </summary>
    public void CreateFlyword(int damage, bool critical, CBaseNpc pTarget, GameObject go = null)
    {
        Vector3 npcPos = pTarget.GetPosition();   
        int word = Mathf.Abs(damage);

        if (damage == 0)
        {
            return;
        }

        // Caps the display at six digits: -1234567 is shown as 999999.
        if (word >= 999999)
        {
            word = 999999;
        }
        if (word <= -999999)
        {
            word = -999999;
        }

        if (damage > 0)
        {
            SetFlyword(npcPos, word, critical, FlyWordType.Heading);
        }
        else
        {
            if (critical)
            {
                //受击者是怪物就创建怪物的暴击伤害字母
                if (pTarget.NpcGroup != OgreObjType.MAP_OWNER_SELF)
                {
                    SetFlyword(npcPos, word, critical, FlyWordType.MonsterCritDamage);
                }
                else//反之亦然
                {
                    SetFlyword(npcPos, word, critical, FlyWordType.RoleCritDamage);
                }
            }
            else
            {
                //受击者是怪物就创建怪物的正常伤害数值
                if (pTarget.NpcGroup != OgreObjType.MAP_OWNER_SELF)
                {
                    SetFlyword(npcPos, word, critical, FlyWordType.MonsterDamage, go);
                }
                else//反之亦然
                {
                    SetFlyword(npcPos, word, critical, FlyWordType.RoleDamage, go);
                }
            }
        }
    }

 
    /// <summary>
    /// Callers assign the result to transform.position, so it is a world-space point taken from
    /// Common.GetRayPosition along the ray from the camera position towards worldPos.
    /// </summary>
    private Vector3 WorldToScreenPos(Vector3 worldPos)
    {
        Camera currentCamera = SingletonObject<CCamera>.GetInst().GetCamera();
        Vector3 playerPos = Common.GetRayPosition(currentCamera.transform.position, worldPos, 10.0f);

        return playerPos;
    }

    /// <summary>
    /// A digit count of 0 gives the miss object. Only the two dodge types are then positioned,
    /// turned to the camera and animated by Flyword_bingo.
    /// </summary>
    public void CreateWordType(Vector3 npcPos, FlyWordType Type)
    {
        GameObject go = GetFlyWord(0, Type);
        if ((Type == FlyWordType.MonsterDodgeWord) || (Type == FlyWordType.RoleDodgeWord))
        {
            go.transform.position = WorldToScreenPos(npcPos + new Vector3(0, 4.0f, 0));//飘字头顶四米高
            go.transform.LookAt(SingletonObject<CCamera>.GetInst().GetCameraObj().transform);
            Flyword_bingo flyword_bingo = go.GetComponent<Flyword_bingo>();
            if (null == flyword_bingo)
            {
                flyword_bingo = go.AddComponent<Flyword_bingo>();
            }
            // Reset runs before the callback and Show are assigned, so it does not clear them.
            flyword_bingo.Reset();
            flyword_bingo.callback = OnWordComplete;
            flyword_bingo.Show = m_bShowFlyWord;

            if (Type == FlyWordType.RoleDodgeWord)//角色闪避
            {
                // Role and monster misses get opposite moveDir values.
                flyword_bingo.moveDir = -1;
            }
            else if (Type == FlyWordType.MonsterDodgeWord)//怪物闪避
            {
                flyword_bingo.moveDir = 1;
            }
        }
    }

    /// <summary>
    /// args[0] is the finished word's GameObject, and it is handed back through
    /// FlywordFactory.RemoveMemoryObj.
    /// </summary>
    void OnWordComplete(params object[] args)
    {
        GameObject go = (GameObject)args[0];
        FlywordFactory flyWordFactory = SingletonObject<FlywordFactory>.GetInst();
        flyWordFactory.RemoveMemoryObj(go);
    }

    /// <summary>
    /// Adds a new gold item on each call, resets its alpha to 1, sets the sprite scale to 0.6 and
    /// writes the amount. The control field is overwritten, so GetSpriteName registers this item's
    /// sprite and label with it. The mediator is opened if it is still closed.
    /// </summary>
    public void CreateGetGold(Vector3 npcPos, int gold, FlyWordType Type = FlyWordType.GoldItem)
    {
        CPanel item = m_pDymComponent.AddItem("component_battlepickgold", true);
        item.LocalPosition = Vector3.zero;
        control = item.ElementObj.GetComponent<FlyWordControl>();
        if (null == control)
        {
            control = item.ElementObj.AddComponent<FlyWordControl>();
        }
        goldSprite = item.GetElementBase("(Sprite)pickgold") as CSprite;
        goldText = item.GetElementBase("(Label)picknumber") as CLabel;
        goldSprite.SetAlpha(1);
        goldText.SetAlpha = 1;
        goldSprite.LocalScale = new Vector3(0.6f,0.6f,1);
        goldText.Text = gold.ToString();

        control.SetFlyword(item, this, npcPos);
               
        spriteName = GetSpriteName(Type);      
        if (!isOpen)
        {
            Open();
        }
    }

    /// <summary>
    /// Digits are right-aligned in the four slots. For a combo of 37, i starts at 4 - 2 = 2: slots
    /// 2 and 3 load "combo_3" and "combo_7", and slots 0 and 1 are hidden.
    /// </summary>
    public void CreateComboWord(int combo, FlyWordType Type = FlyWordType.ComboWord)
    {
        string comboString = combo.ToString();

        if(comboComponent==null)
        {
            return;
        }

        if(combo>=9999)
        {
            combo = 9999;
            comboString = combo.ToString();
        }

        // Counts below the threshold are ignored; a shown count becomes the new threshold.
        if (combo >= combos)
        {
            comboComponent.SetActive(true);

            int i = comboSprites.Length - comboString.Length;
            int k = comboString.Length;
            for (int j=0; j< k; j++)
            {
                comboSprites[i].SetActive(true);
                UITool.LoadSprite(comboSprites[i], "atlas_ui_battles_v2", "combo_" + comboString[j]);
                i++;
            }
            for (int j=0; j<(comboSprites.Length -comboString.Length); j++)
            {    
                comboSprites[j].SetActive(false);
            }

            // Bounces the digit group from 1.2 down to 1 over 0.2 seconds.
            comboScale = TweenScale.Begin(comboObj, 0.2f, Vector3.one);
            comboScale.from =new Vector3(1.2f,1.2f,1.2f);
            comboScale.to = Vector3.one;
            comboScale.animationCurve = AnimationCurveTool.BaseCurve(AnimationCurveTool.CurveBaseType.AddCurve);
            comboScale.method = UITweener.Method.BounceOut;
            comboTitle.SetSprite("combo_state");
            combos = combo;
       }
    }
    
    /// <summary>
    /// Throttles the camera effect to once per second. The first call creates the timer and plays
    /// the effect; later calls play it again only after the timer has expired and been rearmed.
    /// </summary>
    public void RoleCirtedTyp()
    {
        if (cirtParticle==null)
        {
            cirtParticle = new Timer();
            cirtParticle.SetTimer(1.0f);
            SingletonObject<CParticleManager>.GetInst().CreateCameraEffect(60020011);
        }
        if (cirtParticle.IsExpired())
        {
            cirtParticle.SetTimer(1.0f);
            SingletonObject<CParticleManager>.GetInst().CreateCameraEffect(60020011);
        }
    }

    /// <summary>
    /// Runs the end-of-battle sequence immediately, whatever result is passed.
    /// </summary>
    public void ResultGame(bool result, FlyWordType Type = FlyWordType.ResultWord)
    {
        OnResultShowFinish();
    }

	public override void Update()
	{
		base.Update();
	}




    #region Flyword Tween Events

    public override void UpdatePanel()
    {         
        base.UpdatePanel();
        // Hides the combo container on every panel update.
        comboComponent.SetActive(false); 
    }

    /// <summary>
    /// Builds the word from the absolute value, places it at the target, turns it towards the
    /// camera and attaches a Flyword_damage, reusing one that already exists. Reset runs last,
    /// after the flags and callback are set.
    /// </summary>
    private void SetFlyword(Vector3 npcPos, int word,bool critical, FlyWordType wordType = FlyWordType.None, GameObject go = null)
    {
        GameObject obj = GetFlyWord(Mathf.Abs(word), wordType);
        obj.transform.position = WorldToScreenPos(npcPos);
        obj.transform.LookAt(SingletonObject<CCamera>.GetInst().GetCameraObj().transform);

        Flyword_damage flyword_damage = obj.GetComponent<Flyword_damage>();
        if (null == flyword_damage)
        {
            flyword_damage = obj.AddComponent<Flyword_damage>();
        }
        flyword_damage.m_bCritical = critical;
        flyword_damage.callback = OnDamageAlphaComplete;
        flyword_damage.Show = m_bShowFlyWord;
        flyword_damage.Reset();
    }

    /// <summary>
    /// Hands the finished damage word back to FlywordFactory, as OnWordComplete does.
    /// </summary>
    void OnDamageAlphaComplete(params object[] args)
    {
        GameObject go = (GameObject)args[0];
        FlywordFactory flyWordFactory = SingletonObject<FlywordFactory>.GetInst();
        flyWordFactory.RemoveMemoryObj(go);
    }

    /// <summary>
    /// For Combo and Result it sets spriteName and registers wordText with control. For GoldItem it
    /// registers the gold sprite and label and leaves spriteName unchanged. It returns the field as
    /// it then stands.
    /// </summary>
    string GetSpriteName(FlyWordType type)
    {
        switch (type)
        {
            case FlyWordType.ComboWord:
                spriteName = "combo_";
                NormalDamageStup();
                break;
            case FlyWordType.ResultWord:
                spriteName = "battlewin";
                NormalDamageStup();
                break;
            
            case FlyWordType.GoldItem:
                GetGoldItem();
                control.GetGoldItem(FlyWordType.GoldItem);
                break;
        }
        return spriteName;
    }

    /// <summary>
    /// Clears the control's word list before registering the label, so only this label is tracked.
    /// </summary>
    void NormalDamageStup()
    {
        control.ClearWordList();
        wordText.Text = spriteName;
        control.SetWordArray(wordText.ElementObj);
    }

    void CritDamageStup()
    {
        control.ClearWordList();
        wordText.Text = spriteName;
        // Scale doubles on each call and compounds: 1, then 2, then 4.
        wordText.LocalScale *= 2;
        control.SetWordArray(wordText.ElementObj);
    }

    /// <summary>
    /// Registers the sprite before the label, both as bound by the latest CreateGetGold.
    /// </summary>
    void GetGoldItem()
    {
        control.ClearWordList();
        control.SetWordArray(goldSprite.ElementObj);
        control.SetWordArray(goldText.ElementObj);
    }

    #endregion


    /// <summary>
    /// Fades the title and digits from 1 to 0 over 0.5 seconds. Only the title's finish delegate
    /// triggers the cleanup. combos returns to 2 at once, so a new combo can be accepted while the
    /// fade runs.
    /// </summary>
    public void OnComboBreakFinish()
    {
        if(comboTitle==null)
        {
            return;
        }

        comboTitle.GetTweenAlpha().Begin(comboTitle.ElementObj, 1, 0, 0.5f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.BounceOut, UITweener.Style.Once, 0, null);

        for (int i = 0, max = comboSprites.Length; i < max; ++i)
        {
            comboSprites[i].GetTweenAlpha().Begin(comboSprites[i].ElementObj, 1, 0, 0.5f, 0, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.BounceOut, UITweener.Style.Once, 0, null);
        }

        comboTitle.GetTweenAlpha().SetFinishDelegate(OnComboAlphaFinish);
        combos = 2;
    }

    /// <summary>
    /// Undoes the fade so the next CreateComboWord starts clean: it drops delegates, resets the
    /// tweens, blanks the digits, restores alpha and scale, and hides the container.
    /// </summary>
    void OnComboAlphaFinish()
    {
        for(int i = 0, max = comboSprites.Length; i < max; ++i)
        {
            UITweenControl<TweenAlpha> tween = comboSprites[i].GetTweenAlpha();
            if(tween!=null)
            {
                tween.RemoveEventDelegate();
            }
            tween.Reset(comboSprites[i].ElementObj);
            comboSprites[i].SetSprite(string.Empty);
            comboSprites[i].SetAlpha(1);
        }

        comboObj.transform.localScale = Vector3.one;

        UITweenControl<TweenAlpha> comboTween = comboTitle.GetTweenAlpha();
        comboTween.RemoveEventDelegate();
        comboTitle.SetAlpha(1);
        comboTween.Reset(comboTitle.ElementObj);
        comboComponent.SetActive(false);
    }

    /// <summary>
    /// Order: stop music, close all windows, restore the avatar, schedule the sound one second
    /// later, then show the booty.
    /// </summary>
    void OnResultShowFinish()
    {
        //关掉所有音乐和窗体
        SingletonObject<CMusicManager>.GetInst().StopAllMusic();
        SingletonObject<UIManager>.GetInst().CloseAllWnd();
        //恢复模型
        SingletonObject<Avatar>.GetInst().SetAlphaVertexColorOn(1.0f);
        SingletonObject<Avatar>.GetInst().ShowNpc(true);
        //播放声音
        CPlayer player = SingletonObject<CPlayer>.GetInst();
        uint chapterIDMusic = player.GetCurChapter();
        // A chapter of 0 skips the delayed sound.
        if (chapterIDMusic != 0)
        {
            //延迟播放
            SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(1.0f, DelayPlayerSound, new object[0]);
        }

        //调用战利品 
        SingletonObject<BattleScene>.GetInst().BootyShow();
    }

    /// <summary>
    /// Callback scheduled by OnResultShowFinish; its arguments are not read.
    /// </summary>
    public void DelayPlayerSound(params object[] args)
    {
        Transform avatarTransform = SingletonObject<Avatar>.GetInst().GetTransform();
        SingletonObject<CMusicManager>.GetInst().CreateSound(avatarTransform.gameObject, 402);
    }

    /// <summary>
    /// Write-only: the field affects words created later, while FlywordFactory.ShowAllFlyWord
    /// updates the ones already shown.
    /// </summary>
    public bool ShowFlyWord
    {
        set
        {
            m_bShowFlyWord = value;
            SingletonObject<FlywordFactory>.GetInst().ShowAllFlyWord(value);
        }
    }


}
