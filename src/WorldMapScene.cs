/*
 * Sets up the world map after load: positions the camera for the chapter, hands it to the map
 * mediators, draws the current route line and adds a fog-of-war effect when the scene has a Quad
 * child. The route lives on a WayPoint object that receives messages to set its line, toggle its
 * dashed line and play its dashed animation, with a WayPointReceiver relaying completion to a
 * caller's callback. sceneID from Init selects the camera pose, and the cached quad position lets
 * SetFogOfWar reapply the fog.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

//带有云雾的场景
[LuaCallCSharp]
[Hotfix]
public class WorldMapScene : CBaseScene
{
    protected uint sceneID = 0;

    private GameObject m_wayPoint;                              // 航迹的GameObject
    private GameObject m_wayPointReceiver;                      // 接受动画结束后的Receiver
    #region 构造函数

    public override void Init(uint uiSceneID)
    {
        base.Init(uiSceneID);
        // Stored after the base Init; LoadSceneCompleted reads it for the chapter camera pose.
        sceneID = uiSceneID;
    }

    #endregion //构造函数
    private Vector3 quadPos = new Vector3();



    /// <summary>
    /// 场景加载完成,主要特效加载
    /// </summary>
    /// <param name="o"></param>
    protected override void LoadSceneCompleted(UnityEngine.GameObject o, params object[] args)
    {
        base.LoadSceneCompleted(o, args);


        GameObject cameraObj = SingletonObject<CCamera>.GetInst().GetCameraObj();

        SingletonObject<CCamera>.GetInst().SetEasyTouch(cameraObj);

        // The rig's parent is zeroed so the chapter's camera position and rotation apply relative
        // to a known origin.
        cameraObj.transform.parent.localPosition = Vector3.zero;
        cameraObj.transform.parent.localRotation = Quaternion.Euler(Vector3.zero);

        cameraObj.transform.localPosition = CBattlePVELoader.GetChapterCameraPos(sceneID);
        cameraObj.transform.localRotation = Quaternion.Euler(CBattlePVELoader.GetChapterCameraRot(sceneID));
        SingletonObject<WorldAreaMapMediator>.GetInst().SetCamera(cameraObj);
        SingletonObject<BattlePVELevelMediator>.GetInst().SetCamera(cameraObj);
        SingletonObject<BattlePrewarChoseMediator>.GetInst().SetCamera(cameraObj);

        DynamicShader.ReplaceUnSupportShader(o);

        bool bSetCurrent = false;                                       // 设置当前航迹表示

        // 最大的通过关卡ID
        uint uiMaxKey = 0;
        // With no battle records uiMaxKey stays 0 and the fallback sets the line as 0 to 0.
        List<sBattleInfo> battleInfos = SingletonObject<CPlayer>.GetInst().GetBattleInfoList();
        uint currentChapter = SingletonObject<BattlePVELevelMediator>.GetInst().CurrentChapter;

        // 已经通过关卡的id

        if (battleInfos.Count > 0)
        {
            // The last battle record is taken as the highest cleared stage, and its unlock list
            // gives the next stage.
            uiMaxKey = (uint)battleInfos[battleInfos.Count - 1].uiKey;
            CBattlePVELoader info = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(uiMaxKey);
            if (info != null)
            {
                List<uint> nextStageID = info.GetUnlockList();

                // An empty unlock list or a leading 0 means no next stage, so the fallback line is
                // used.
                if (nextStageID.Count > 0 && nextStageID[0] != 0)
                {
                    uint pveID = CBattlePVELoader.GetMaxPveID(nextStageID);
                    CBattlePVELoader unlockinfo = SingletonObject<CStaticDownload<CBattlePVELoader>>.GetInst().GetStaticInfo(pveID);
                    // If the map shows the cleared stage's chapter, the line runs from the cleared
                    // stage to the unlocked one; if it shows the unlocked stage's chapter, the
                    // line starts at the unlocked stage with 0 as next.
                    if (unlockinfo != null)
                    {
                        // 根据大区和解锁区域的大区是否一样决定连线的第二个节点。
                        if (currentChapter == info.GetChapter())
                        {
                            SetCurrLine(uiMaxKey, pveID);
                            bSetCurrent = true;
                        }
                        else if (currentChapter == unlockinfo.GetChapter())
                        {
                            SetCurrLine(pveID, 0);
                            bSetCurrent = true;
                        }
                    }
                }
            }
        }

        // 没有找到解锁的下一章节
        if (!bSetCurrent)
            SetCurrLine(uiMaxKey, 0);

        // Created once per scene instance and reused by PlayDashedAnimation.
        if (null == m_wayPointReceiver)
        {
            m_wayPointReceiver = new GameObject("WayPointReceiver");
            m_wayPointReceiver.AddComponent<WayPointReceiver>();
        }





        Transform quad = o.transform.FindChild("Quad");
        if (quad)
        {

            // The fog is attached to the main camera only when the scene has a Quad child.
            SingletonObject<ImageEffectManager>.GetInst().CreateImageEffect(SingletonObject<CCamera>.GetInst().GetCamera(), eImageEffect.FogOfWar);

            quadPos = quad.position;
            SingletonObject<ImageEffectManager>.GetInst().SetFogOfWarParam(quad.position);

        }
    }

    public void  SetFogOfWar()
    {
        SingletonObject<ImageEffectManager>.GetInst().SetFogOfWarParam(quadPos);
    }

    public void SetCurrLine(uint uiCurrID, uint uiNextID)
    {
        // 找WayPoint对象任务图中不存在则不处理
        m_wayPoint = GameObject.Find("WayPoint");
        if (m_wayPoint != null)
        {
            DynamicShader.ReplaceUnSupportShader(m_wayPoint);
            // Both IDs travel in one string joined by $, e.g. 1001 and 1002 give 1001$1002.
            m_wayPoint.SendMessage("SetCurr", uiCurrID.ToString() + "$" + uiNextID.ToString(), SendMessageOptions.DontRequireReceiver);
        }
        // 先关闭航迹, 航迹逻辑以后再打开
        SetWayPointActive(false);
    }

    // 设置航迹对象的显示,关闭与显示会改变航迹逻辑
    public void SetWayPointActive(bool active)
    {
        // 对象不存在
        if (m_wayPoint == null)
            return;

        // The dashed-line message is sent before deactivating when hiding and after activating
        // when showing, so it always reaches the object while active; the flag travels as the text
        // True or False.
        if (active == false)
        {
            // 先显示虚线还原
            m_wayPoint.SendMessage("SetDashedVisible", active.ToString(), SendMessageOptions.DontRequireReceiver);
        }

        if (m_wayPoint != null)
        {
            m_wayPoint.SetActive(active);
        }


        if (active == true)
        {
            // 再显示虚线还原
            m_wayPoint.SendMessage("SetDashedVisible", active.ToString(), SendMessageOptions.DontRequireReceiver);
        }
    }


    // 只设置虚线可见性
    public void SetDashedVisible(bool bVisible)
    {
        // 对象不存在则不处理
        if (m_wayPoint != null)
            m_wayPoint.SendMessage("SetDashedVisible", bVisible.ToString(), SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The receiver GameObject is the message argument, and its callback is replaced on every call,
    /// so only the latest caller is notified.
    /// </summary>
    public void PlayDashedAnimation(PlayDashedAnimationCompleted callback)
    {
        // 播放虚线动画
        if (m_wayPoint != null)
            m_wayPoint.SendMessage("PlayDashedAnimation", m_wayPointReceiver, SendMessageOptions.DontRequireReceiver);

        // 添加观察者
        if (m_wayPointReceiver != null)
        {
            WayPointReceiver wayPointReceiver = m_wayPointReceiver.GetComponent<WayPointReceiver>();
            if (wayPointReceiver != null)
            {
                wayPointReceiver.m_callback = callback;
            }
        }
    }

    #region 释放

    /// <summary>
    /// 场景释放
    /// </summary>
    public override void Release()
    {
        base.Release();
        SingletonObject<ImageEffectManager>.GetInst().Release();
    }
    #endregion
    public GameObject FindPvePosition(string name)
    {
        if (null == m_udtObj)
            return null;
        // A name of 0 or empty yields null; otherwise the child at Zones/name, e.g. Zones/3, is
        // returned, or null if absent.
        if (name.CompareTo("0") == 0 || name.CompareTo(string.Empty) == 0)
            return null;
        string posName = "Zones/" + name;
        Transform pvePostion = m_udtObj.transform.Find(posName);

        if (null == pvePostion)
            return null;
        return pvePostion.gameObject;
    }
}
