/*
 * Base class for the six result-screen states. The constructor looks up every shared widget of the
 * result panel by name, so each state holds references to the same objects. The mediator calls the
 * virtual InitState, EnterState, LeaveState, Release and Update hooks, which are empty here.
 * ItemOnCenter runs the reward grid as a carousel: items sit 200 units apart, and the one scrolled
 * past the screen edge jumps to the other end with the next reward. Its z offset and depth also
 * change so that items nearer the center sit in front. ReleaceParticle frees the UI effect that
 * subclasses keep in effectLoad.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

[LuaCallCSharp, Hotfix]
public class CBattleResultState
{
    protected CPanel mPanel;
    /// <summary>
    /// Returned by GetState; the mediator uses it as the registration key.
    /// </summary>
    protected BattleResultMediator.Process m_state;
    protected CButton exitBtn_;  //退出按钮    pve,活动，魔塔，运镖
    protected CButton reviveBtn_;   //复活按钮
    protected CLabel revivePayFor_; //复活按钮    由于打造类型和退出类型复用，再改变状态的时候，需要修改此名称
    protected CButton continueBtn_;  //继续副本按钮  pve
    protected CButton againBtn_;    //再次挑战按钮   pve
    protected CButton continueBtn2_;  //继续副本按钮  pve
    protected CButton againBtn2_;    //再次挑战按钮   pve
    protected CButton backBtn_;        //返回按钮      魔塔  
    protected CDynamicComponent victoryitemgrid;
    protected CLabel diamondnumber;
    protected CLabel goldnumber;
    protected CLabel victorynoitem; //没有物品的底版提示
    protected CLabel expNumer;  //经验
    protected CLabel conditon1;
    protected CLabel conditon2;
    protected CLabel conditon3;
    protected CSprite conditonsp1;
    protected CSprite conditonsp2;
    protected CSprite conditonsp3;
    protected CSprite tip;
    protected CSprite saodang;     //扫荡
    protected CSprite star1;     //注意这里出现了三个星星，但其实不用区分。三个星星其实是共用的。
    protected CSprite star2;
    protected CSprite star3;
    protected GameObject failTf;       //失败标题
    protected GameObject victoryTf;    //胜利标题
    protected GameObject victoryitemTf;   //胜利物品
    protected GameObject victoryresourceTf;   //胜利掉落
    protected GameObject mTitle;
    protected GameObject mMagciTower;
    protected GameObject mFailTitle;
    protected GameObject mFailMagciTowerTitle;
    protected GameObject mFailStuff;
    /// <summary>
    /// Distance from the view center of the previous item in ItemOnCenter's depth pass; resetting
    /// it to float.MaxValue makes the first item always count as closer.
    /// </summary>
    protected float lastTf = float.MaxValue;
    //保存组件用于后续处理
    protected List<BattleResultComponent> mBattleResultComponent = new List<BattleResultComponent>();
    /// <summary>
    /// Must be assigned by a subclass before ItemOnCenter runs; the constructor here does not set
    /// it.
    /// </summary>
    protected SettleScrollView mSettleScrollView;
    protected UICenterOnChild mCenterScrollView;
    protected Transform tf;
    //保存偏移
    protected float mMove;
    protected float currentTf;
   
    /// <summary>
    /// Full reward list the carousel draws from; ItemOnCenter indexes it by slot, so it must be set
    /// before that method runs.
    /// </summary>
    protected List<BattleResultMediator.BattleResultItem> mBattleResultItem;
    public CBattleResultState(CPanel panel,BattleResultMediator.Process state)
    {
        mPanel = panel;
        m_state = state;        

        exitBtn_ = panel.GetElementBase("(Button)exit") as CButton;
        reviveBtn_ = panel.GetElementBase("(Button)revive") as CButton;
        revivePayFor_ = panel.GetElementBase("(Label)revivediamondnumber") as CLabel;
        victorynoitem = panel.GetElementBase("(Label)victorynoitem") as CLabel;
        victoryitemgrid = panel.GetElementBase("(DynamicComponent)victoryitemgrid") as CDynamicComponent;
        victoryitemgrid.ElementObj.transform.parent.localScale = Vector3.one;
        continueBtn_ = panel.GetElementBase("(Button)continue") as CButton;
        againBtn_ = panel.GetElementBase("(Button)again") as CButton;
        continueBtn2_ = panel.GetElementBase("(Button)continue2") as CButton;
        againBtn2_ = panel.GetElementBase("(Button)again2") as CButton;
        backBtn_ = panel.GetElementBase("(Button)back") as CButton;
        diamondnumber = panel.GetElementBase("(Label)diamondnumber") as CLabel;
        goldnumber = panel.GetElementBase("(Label)goldnumber") as CLabel;
        expNumer = panel.GetElementBase("(Label)expnumer") as CLabel;
        conditon1 = panel.GetElementBase("(Label)condition1word") as CLabel;
        conditon2 = panel.GetElementBase("(Label)condition2word") as CLabel;
        conditon3 = panel.GetElementBase("(Label)condition3word") as CLabel;
        conditonsp1 = panel.GetElementBase("(Sprite)condition1") as CSprite;
        conditonsp2 = panel.GetElementBase("(Sprite)condition2") as CSprite;
        conditonsp3 = panel.GetElementBase("(Sprite)condition3") as CSprite;
        tip = panel.GetElementBase("(Sprite)tip") as CSprite;
        saodang = panel.GetElementBase("(Sprite)saodangfunction") as CSprite;
        star1 = panel.GetElementBase("(Sprite)star1") as CSprite;
        star2 = panel.GetElementBase("(Sprite)star2") as CSprite;
        star3 = panel.GetElementBase("(Sprite)star3") as CSprite;
        failTf = panel.FindChild("fail");
        victoryTf = panel.FindChild("victory");
        victoryitemTf = panel.FindChild("victory/victoryitem");
        victoryresourceTf = panel.FindChild("victory/victoryresource");
        mMagciTower = panel.FindChild("victory/victoryresource/magictower");
        mTitle = panel.FindChild("victory/victoryresource/title");
        mFailTitle = panel.FindChild("fail/title");
        mFailMagciTowerTitle = panel.FindChild("fail/magictower");
        mFailStuff = panel.FindChild("fail/failitem/stuff");
		
    }
    public virtual void InitState()
    { 
    }

    public virtual void EnterState()
    { 
    }

    public virtual void LeaveState()
    { 
    }

    public virtual void Release()
    { 
    }

    public virtual void Update()
    { 
    
    }

    public BattleResultMediator.Process GetState()
    {
        return m_state;
    }
    protected void ItemOnCenter()
    {
        if (mBattleResultComponent == null)
        {
            MyLog.LogError("Error : the mBattleResultComponent is null");
            return;
        }

        // An empty carousel has nothing to reorder or layer.
        if (0 == mBattleResultComponent.Count)
        {
            return;
        }
        // Sorting by x puts the leftmost item first and the rightmost last, which the two wrap
        // checks below rely on.
        mBattleResultComponent.Sort((BattleResultComponent a, BattleResultComponent b) =>
        {
            return a.GetlocalPosition().x.CompareTo(b.GetlocalPosition().x);
        }
        );
        // An item counts as off screen once its distance from the view center exceeds half the
        // screen width plus 100; on a 1280-wide screen that is 740.
        float halfWide = Screen.width / 2.0f + 100;
        //如果最左边和最右边的物体，离中心距离大于半个屏幕的时候，进行整理
        if (Mathf.Abs(mBattleResultComponent[0].GetlocalPosition().x + mSettleScrollView.transform.localPosition.x) > halfWide)
        {
            tf = mBattleResultComponent[0].GetTransform();
            if (tf == null)
            {
                return ;
            }
            Vector3 temp = mBattleResultComponent[mBattleResultComponent.Count - 1].GetlocalPosition();
            // Slots are 200 units apart, so the slot index is x / 200: with the rightmost item at
            // 600, the leftmost one moves to 800 and shows reward 4, but only if the list holds
            // more than 4 rewards.
            int floor = Mathf.RoundToInt((temp.x + 200) / 200);
            if (floor < mBattleResultItem.Count)
            {
                tf.localPosition = new Vector3(temp.x + 200, temp.y, temp.z + 30);

                mBattleResultComponent[0].InitBattleResult(mBattleResultItem[floor], OnItemfloorClick);
            }
        }
        else if (Mathf.Abs(mBattleResultComponent[mBattleResultComponent.Count - 1].GetlocalPosition().x + mSettleScrollView.transform.localPosition.x) > halfWide)
        {
            tf = mBattleResultComponent[mBattleResultComponent.Count - 1].GetTransform();
            Vector3 temp = mBattleResultComponent[0].GetlocalPosition();
            // Mirror case: with the leftmost item at 200, the rightmost one moves to 0 and shows
            // reward 0; a negative index means the start of the list has been reached.
            int floor = Mathf.RoundToInt((temp.x - 200) / 200);//floor肯定是整数
            if (floor >= 0)
            {
                tf.localPosition = new Vector3(temp.x - 200, temp.y, temp.z + 30);

                mBattleResultComponent[mBattleResultComponent.Count - 1].InitBattleResult(mBattleResultItem[floor], OnItemfloorClick);
            }
        }

        //进行优化，重置max，和curentTf
        lastTf = float.MaxValue;
        currentTf = 0;

        //确保第一个图片和第二个图片按照需求显示，如果layer相同后显示会覆盖前显示的
        int i = 0;
        int num = mBattleResultComponent.Count;
        // Depth starts above the panel and the items; each item closer to the center than the one
        // before gets the next higher depth, and each farther one the next lower. Distances 400,
        // 0, 400 with panel depth 10 and three items give 15, 16, 15.
        int layer = mPanel.Depth + 1 + num;
        for (; i < num; ++i)
        {           
            tf = mBattleResultComponent[i].GetTransform();                       
            // Pushes each item back by 30 in z per 200 units of distance from the center.
            mMove = (Mathf.Abs(mSettleScrollView.transform.localPosition.x + tf.localPosition.x)) / 200;
            tf.localPosition = new Vector3(tf.localPosition.x, tf.localPosition.y, mMove* 30);
            currentTf = Mathf.Abs(mSettleScrollView.transform.localPosition.x + tf.localPosition.x);
            if (lastTf > currentTf)
            {
                mBattleResultComponent[i].SetDepth(++layer);
                lastTf = currentTf;
            }
            else
            {
                mBattleResultComponent[i].SetDepth(--layer);
                lastTf = currentTf;
            }
        }
    }

    protected void OnItemfloorClick(CButton source)
    {
        if (source != null)
        {
            // Clicking an item scrolls the grid so that item is centered.
            mCenterScrollView.CenterOn(source.ParentPanel.ElementObj.transform);
        }
    }
    protected CUIEffectLoading effectLoad;
    protected void ReleaceParticle(eObjectDestroyType destroyType = eObjectDestroyType.Memory )
    {
        if (effectLoad != null)
        {
            // An effect still in the UnLoad stage is kept; otherwise it is released and cleared,
            // so a later CreateParticle builds a new one.
            if(effectLoad.EffectStage == CUIEffectLoading.EffectType.UnLoad)
                return;
            effectLoad.Release(destroyType);

            effectLoad = null;
        }
    }
}
