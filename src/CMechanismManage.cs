using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// The mechanisms of a battle stage (moving platforms, traps, falling floors...): objects of the
/// stage that a trigger sets going (CTriggerLoader column 20, mechanism ids). A mechanism row
/// (CMechanismLoader) names its object by path under the stage's trigger root; a moving one goes
/// through the points of its arguments ("x,y,z" each, in the stage's space) at its speed; a
/// falling one leaves; the others are switched on. After its park time a mechanism starts its
/// next one.
/// </summary>
[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CMechanismManage : SingletonObject<CMechanismManage>
{
    private Transform m_root;
    private int m_layer;
    private List<GameObject> m_started = new List<GameObject>();
    private List<uint> m_callBacks = new List<uint>();

    /// <summary>
    /// The stage is loaded: its mechanisms hang under triggerFather and are drawn in the layers
    /// of the mask.
    /// </summary>
    public void Init(Transform triggerFather, int layerMask)
    {
        m_root = triggerFather;
        m_layer = 0;
        while (layerMask > 1)
        {
            layerMask >>= 1;
            m_layer++;
        }
    }

    public void TriggerMechanism(string[] param)
    {
        if (param == null || m_root == null)
        {
            return;
        }
        for (int i = 0; i < param.Length; i++)
        {
            uint id;
            if (uint.TryParse(param[i], out id) && id != 0)
            {
                StartMechanism(id);
            }
        }
    }

    private void StartMechanism(uint id)
    {
        CMechanismLoader loader = SingletonObject<CStaticDownload<CMechanismLoader>>.GetInst().GetStaticInfo(id);
        if (loader == null || m_root == null)
        {
            MyLog.LogError("Error: no mechanism " + id);
            return;
        }
        Transform t = m_root.Find(loader.GetPath());
        if (t == null)
        {
            MyLog.LogError("Error: mechanism " + id + " has no object " + loader.GetPath());
            return;
        }
        GameObject obj = t.gameObject;
        switch (loader.GetType())
        {
            case eMechanism.MoveMechanism:
                obj.SetActive(true);
                Move(obj, loader);
                break;
            case eMechanism.DropOut:
                obj.SetActive(false);
                break;
            default:
                obj.SetActive(true);
                break;
        }
        obj.layer = m_layer;
        if (!m_started.Contains(obj))
        {
            m_started.Add(obj);
        }
        if (loader.GetNextMechanismID() != 0)
        {
            m_callBacks.Add(SingletonObject<UnityCallBackManager>.GetInst().AddCallBack(loader.GetParkTime(), StartNext, loader.GetNextMechanismID()));
        }
    }

    private void StartNext(params object[] args)
    {
        StartMechanism((uint)args[0]);
    }

    private void Move(GameObject obj, CMechanismLoader loader)
    {
        List<string> args = loader.GetArgs();
        float speed = loader.GetAnimationSpeed() > 0f ? loader.GetAnimationSpeed() : 1f;
        Vector3 from = obj.transform.position;
        float delay = 0f;
        for (int i = 0; i < args.Count; i++)
        {
            string[] parts = args[i].Split(',');
            float x, y, z;
            if (parts.Length != 3 || !float.TryParse(parts[0], out x) || !float.TryParse(parts[1], out y) || !float.TryParse(parts[2], out z))
            {
                continue;
            }
            Vector3 to = new Vector3(x, y, z);
            float time = Vector3.Distance(from, to) / speed;
            iTween.MoveTo(obj, iTween.Hash("position", to, "time", time, "delay", delay, "easetype", iTween.EaseType.linear));
            delay += time;
            from = to;
        }
    }

    /// <summary>
    /// The stage is left: pending mechanisms are dropped and those set going are stopped; with
    /// bDestroy their objects go too.
    /// </summary>
    public void Release(bool bDestroy)
    {
        for (int i = 0; i < m_callBacks.Count; i++)
        {
            SingletonObject<UnityCallBackManager>.GetInst().RemoveCallBack(m_callBacks[i]);
        }
        m_callBacks.Clear();
        for (int i = 0; i < m_started.Count; i++)
        {
            if (m_started[i] == null)
            {
                continue;
            }
            iTween.Stop(m_started[i], "move");
            if (bDestroy)
            {
                Object.Destroy(m_started[i]);
            }
        }
        m_started.Clear();
        m_root = null;
    }
}
