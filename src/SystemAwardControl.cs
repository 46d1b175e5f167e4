/*
 * Drives one award fly-text item, an icon plus a label. Every frame it maps a fixed world anchor
 * through the game camera onto a 1136x640 UI space centred on the origin and adds a rising offset.
 * SetFlyword sets the anchor and starts the rise; SetWordArray collects the pieces into a UIGrid
 * on their parent. GetGoldItem lays them out and starts one fade per piece. When a fade finishes,
 * the pieces are reset and the owning mediator removes the item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

/*-------------------------------------------------------
 *Name: SystemAwardControl
 *Explain: 系统飘字奖励
 * ------------------------------------------------------*/

[LuaCallCSharp]
[Hotfix]
public class SystemAwardControl : MonoBehaviour  
{
    #region 用于替代CAkValue
    public GameObject m_pPanelGo;
    #endregion
    public SystemAwardMediator m_pFlywordMediator;
    public CPanel m_panel;
    public Transform trans;			                                   //追尾位置变化

    /// <summary>
    /// Set by SetFlyword; until then the item follows its anchor without rising.
    /// </summary>
    bool bStart;					                                   //启动
    float up = 0;					                                   //上升距离
    Vector3 anchorDot = Vector3.zero;	                               //世界坐标

    /// <summary>
    /// Grows each frame while rising; GetGoldItem restarts it at 6 and sets speed to 5.
    /// </summary>
    float factor = 200;				                                   //运动参数
    Vector2 offset = Vector2.zero;			                           //偏移量
    public FlyWordType wordType;			                           //飘字类型

    private UIGrid grid;
    public bool isOver = false;
    private List<GameObject> wordArray = new List<GameObject>();	   //制作时的元素列表

    List<UITweenControl<TweenAlpha>> uiAlpha = new List<UITweenControl<TweenAlpha>>();
    List<UITweenControl<TweenScale>> uiScale = new List<UITweenControl<TweenScale>>();
    List<UITweenControl<TweenPosition>> uiPosition = new List<UITweenControl<TweenPosition>>();
    UITweenControl<TweenScale> uiDynaimcScale = new UITweenControl<TweenScale>();
    private float speed = 15f;

    void Awake()
    {
        m_pPanelGo = gameObject;
    }

    void Update()
    {
        TransformPos();
    }

    /// <summary>
    /// 让4个字的位置呈现有极强动态变化
    /// </summary>
    void TransformPos()
    {
        // Once disabled, Unity stops calling Update, so the item stays where it is until something
        // sets enabled back to true.
        if (SingletonObject<CCamera>.GetInst().GetCamera() == null)
        {
            //防止 camera为空时活动奖励飘字UI出错
            enabled = false;
            return;
        }
        else
        {
            enabled = true;
        }

        #region 计算自己所处的位置
        Vector3 cameraPo = SingletonObject<CCamera>.GetInst().GetCamera().WorldToScreenPoint(anchorDot);
        // Screen y counts from the bottom, so it is flipped here to count from the top before the
        // position is scaled to the UI space.
        Vector3 current = new Vector3(cameraPo.x, Screen.height - cameraPo.y, cameraPo.z);
        //算出下标
        float xNum = current.x / Screen.width;
        // Example: the centre of any screen gives 0.5 and 0.5, which maps to 568 and 320, and the
        // lines below turn that into UI position 0, 0.
        float yNum = current.y / Screen.height;

        Vector3 uiVector = new Vector2(xNum * 1136, yNum * 640);
        //得到UI中的坐标
        float x = uiVector.x - 568;
        float y = 320 - uiVector.y;
        #endregion

        #region 让4个字的位置呈现有极强动态变化
        if (bStart)
        {
            // The speed-up is counted per frame, not per second: with factor 6 and speed 5, factor
            // goes 16, 26, 36, while up grows by DeltaTime times factor.
            factor += speed * 2;
            up += TimerEx.DeltaTime * factor;
        }
        #endregion
        AnchorCamera m_camera = m_pFlywordMediator.MyAnchorCamera;
        // Only x is scaled by the anchor camera's resolutionScale and the screen-width ratio; y
        // keeps the 640-high UI units.
        x = x / m_camera.resolutionScale * (Screen.width / 1136f);
        transform.localPosition = new Vector3(x, y + up, transform.localPosition.z);

        trans = transform;
    }

    public void ClearWordList()
    {
        wordArray.Clear();
    }

    public void SetFlyword(CPanel panel, SystemAwardMediator flyMediator, Vector3 npcPos)
    {
        m_pFlywordMediator = flyMediator;
        m_panel = panel;
        anchorDot = npcPos;
        up = 0;// 位置清零
        bStart = true;
    }

    public void SetWordArray(GameObject word)
    {
        if (grid == null)
        {
            // The grid sits on the first piece's parent and is added if it is missing; later
            // pieces reuse it.
            grid = word.transform.parent.gameObject.GetComponent<UIGrid>();
            if (grid == null)
                grid = word.transform.parent.gameObject.AddComponent<UIGrid>();
            SetCellSize(20);
        }

        wordArray.Add(word);
    }

    void SetCellSize(float fwidth,float height = 100)
    {
        grid.cellWidth = fwidth;
        grid.cellHeight = height;
        grid.repositionNow = true;
        // Setting repositionNow and also calling Reposition lays the pieces out at once instead of
        // waiting for the grid's own update.
        grid.Reposition();
    }

    void ResetFlyword()
    {
        for (int i = 0; i < wordArray.Count; i++)
        {
            // This puts the pieces back in a row 20 units apart at scale 1, e.g. the second piece
            // at x = 20.
            wordArray[i].transform.localPosition = new Vector3(i * 20, wordArray[i].transform.localPosition.y, wordArray[i].transform.localPosition.z);
            wordArray[i].transform.localScale = Vector3.one;
        }
    }

    public void GetGoldItem(FlyWordType type = FlyWordType.GoldItem)
    {
        wordType = type;

        factor = 6f;
        speed = 5f;

        int uiAlphaCount = uiAlpha.Count;
        int wordArrayCount = wordArray.Count;

        // The cell width is widened from 20 to 36 before the fades start.
        SetCellSize(36);
        

        // Tween controls are reused between items: the list only grows to match the number of
        // pieces and never shrinks.
        if (uiAlphaCount < wordArrayCount)
        {
            for (int i = uiAlphaCount; i < wordArrayCount; i++)
            {
                uiAlpha.Add(new UITweenControl<TweenAlpha>());
            }
        }
        for (int i = 0; i < wordArray.Count; i++)
        {
            uiAlpha[i].Begin(wordArray[i], 1, 0.1f, 0.4f, 0.8f);
            // Each piece's fade gets the same finish handler, so the handler is attached once per
            // piece.
            uiAlpha[i].SetFinishDelegate(OnGoldItemAlphaFinish);
        }
    }

    private void OnGoldItemAlphaFinish()
    {
        // This guard matters when SetFlyword was never called, since the mediator reference is
        // still null then.
        if (m_pFlywordMediator == null)
            return;
        RemoveOnFinish();
        m_pFlywordMediator.RemoveItem(m_panel);
    }

    void RemoveOnFinish()
    {
        ResetFlyword();
        if (uiScale != null)
        {
            for (int i = 0; i < uiScale.Count; i++)
            {
                // Only tweens with a finish name set are reset and detached; the index check
                // protects against tween lists longer than the word list.
                if (!string.IsNullOrEmpty(uiScale[i].GetTweenOnFinish().finishName))
                {
                    if (i < wordArray.Count)
                    {
                        uiScale[i].Reset(wordArray[i]);
                    }
                    uiScale[i].RemoveEventDelegate();
                }
            }
        }
        if (uiPosition != null)
        {
            for (int i = 0; i < uiPosition.Count; i++)
            {
                if (!string.IsNullOrEmpty(uiPosition[i].GetTweenOnFinish().finishName))
                {
                    if (i < wordArray.Count)
                    {
                        uiPosition[i].Reset(wordArray[i]);
                    }
                    uiPosition[i].RemoveEventDelegate();
                }
            }
        }
    }
}
