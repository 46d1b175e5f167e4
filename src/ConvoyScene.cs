/*
 * Builds the convoy scene and animates ships across it. Once the scene prefab loads, the scene
 * registers itself with ConvoyManager. CreatShip reads the lane markers from the prefab, then
 * starts an asynchronous model load for the player's convoy and for each other convoy.
 * LoadShipComplete instantiates each model and places it along a lane in proportion to how much of
 * its convoy time has passed. It then tweens the model linearly to the lane end over the remaining
 * time. Lane data must be read before any ship finishes loading, and the m_getway flag tracks
 * whether that has happened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class ConvoyScene : CBaseScene
{
    /// <summary>
    /// Root of the loaded scene prefab; GetWays searches it for lane markers.
    /// </summary>
    private GameObject sceneobj = null;
    /// <summary>
    /// Lane parent objects: the player's lane plus three lanes for other ships, each the start
    /// marker that ships are parented under.
    /// </summary>
    private GameObject go_diyilie = null;
    private GameObject go_dierlie = null;
    private GameObject go_disanlie = null;
    private GameObject go_playerlie = null;
    protected GameObject m_myObj = null;
    protected uint m_myParticleIndex = 0;
    /// <summary>
    /// Lane lengths are the absolute z distance between a lane's start and end markers, used to
    /// turn an elapsed fraction into a starting offset.
    /// </summary>
    private float m_playerLength = 0.0f;
    private float m_diyilieLength = 0.0f;
    private float m_dierlieLength = 0.0f;
    private float m_disanlieLength = 0.0f;
    /// <summary>
    /// Remaining seconds of whichever ship was placed last; it is overwritten for each ship and
    /// only used while placing it.
    /// </summary>
    private float m_time = 0.0f;
    /// <summary>
    /// End-minus-start offsets in lane-local space: z is the tween target, and y bounds the random
    /// height given to other ships.
    /// </summary>
    private Vector3 m_playerend = new Vector3();
    private Vector3 m_diyilieend = new Vector3();
    private Vector3 m_dierlieend = new Vector3();
    private Vector3 m_disanlieend = new Vector3();
    /// <summary>
    /// Other ships and their particle handles, destroyed together in DestoryOtherObj.
    /// </summary>
    protected List<GameObject> m_otherObjs = new List<GameObject>();
    protected List<uint> m_otherParticleIndexList = new List<uint>();

    /// <summary>
    /// Set by GetWays and cleared by ReSetGetWay and Release, so lanes are read once per scene
    /// load.
    /// </summary>
    private bool m_getway = false;
    public override void Init(uint uiSceneID)
    {
        base.Init(uiSceneID);
    }

    /// <summary>
    /// Keeps the root for GetWays and registers with ConvoyManager so the manager can call back
    /// into this scene.
    /// </summary>
    protected override void LoadSceneCompleted(GameObject o, params object[] args)
    {
        sceneobj = o;
        SingletonObject<ConvoyManager>.GetInst().SetShipScene(this);
        base.LoadSceneCompleted(o, args);
    }

    public void CreatShip()
    {
        // Lanes must be known before LoadShipComplete positions anything.
        if (!m_getway)
            GetWays(sceneobj);
        if (SingletonObject<ConvoyManager>.GetInst().CuurentMyShip != null)
        {
            // Index 0 is passed but ignored for the own ship, whose load key is "my".
            CreatShip(0, SingletonObject<ConvoyManager>.GetInst().CuurentMyShip.uiConvoyId, true);
            CConvoyLoader loder = SingletonObject<CStaticDownload<CConvoyLoader>>.GetInst().GetStaticInfo(SingletonObject<ConvoyManager>.GetInst().CuurentMyShip.uiConvoyId);
            // The mediator gets the end time and the total duration from static config to show the
            // time left.
            SingletonObject<ConvoyMediator>.GetInst().SetMyRemainTime(SingletonObject<ConvoyManager>.GetInst().CuurentMyShip.uiEndTime, loder.MaCheConvoyTime);
        }
        else
        {
            // With no own convoy, the mediator's ship display is reset instead.
            SingletonObject<ConvoyMediator>.GetInst().ResetShipPosition();
        }

        if (SingletonObject<ConvoyManager>.GetInst().CuurentOtherShips != null)
        {
            for (int i = 0; i < SingletonObject<ConvoyManager>.GetInst().CuurentOtherShips.Count; i++)
            {
                // The list index becomes the load key and is parsed back later to look up
                // CuurentOtherShips, so the list must keep its order until the loads complete.
                CreatShip(i, SingletonObject<ConvoyManager>.GetInst().CuurentOtherShips[i].uiConvoyId, false);
            }
        }

        DynamicShader.ReplaceUnSupportShader(sceneobj);
    }

    /// <summary>
    /// Creates the own ship from a server ConvoyInfo; it does not read lanes, so GetWays must
    /// already have run.
    /// </summary>
    public void CreateMyShip(Protocol.ConvoyInfo convoyInfo)
    {
        if (convoyInfo != null)
        {
            CreatShip(0, convoyInfo.uiConvoyId, true);
            CConvoyLoader loder = SingletonObject<CStaticDownload<CConvoyLoader>>.GetInst().GetStaticInfo(SingletonObject<ConvoyManager>.GetInst().CuurentMyShip.uiConvoyId);
            SingletonObject<ConvoyMediator>.GetInst().SetMyRemainTime(convoyInfo.uiEndTime, loder.MaCheConvoyTime);
        }
    }

    private void ClearAllShip()
    {
        
    }

    /// <summary>
    /// Under child "f", each lane has a start marker named "...1" and an end marker named "...2".
    /// For example, a start z of 0 and an end z of -40 gives a length of 40 and an end offset z of
    /// -40.
    /// </summary>
    public void GetWays(GameObject o)
    {
        go_playerlie = o.transform.FindChild("f").FindChild("juese1").gameObject;
        GameObject playerend = o.transform.FindChild("f").Find("juese2").gameObject;
        m_playerend = playerend.transform.localPosition - go_playerlie.transform.localPosition;
        go_diyilie = o.transform.FindChild("f").FindChild("diyilie1").gameObject;
        GameObject diyilieend = o.transform.FindChild("f").FindChild("diyilie2").gameObject;
        m_diyilieend = diyilieend.transform.localPosition - go_diyilie.transform.localPosition;
        go_dierlie = o.transform.FindChild("f").FindChild("dierlie1").gameObject;
        GameObject dierlieend = o.transform.FindChild("f").FindChild("dierlie2").gameObject;
        m_dierlieend = dierlieend.transform.localPosition - go_dierlie.transform.localPosition;
        go_disanlie = o.transform.FindChild("f").FindChild("disanlie1").gameObject;
        GameObject disanlieend = o.transform.FindChild("f").FindChild("disanlie2").gameObject;
        m_disanlieend = disanlieend.transform.localPosition - go_disanlie.transform.localPosition;

        m_playerLength = Mathf.Abs(playerend.transform.localPosition.z - go_playerlie.transform.localPosition.z);
        m_diyilieLength = Mathf.Abs(diyilieend.transform.localPosition.z - go_diyilie.transform.localPosition.z);
        m_dierlieLength = Mathf.Abs(dierlieend.transform.localPosition.z - go_dierlie.transform.localPosition.z);
        m_disanlieLength = Mathf.Abs(disanlieend.transform.localPosition.z - go_disanlie.transform.localPosition.z);
        m_getway = true;
    }

    public void ReSetGetWay()
    {
        m_getway = false;
    }

    /// <summary>
    /// Convoy types 1 to 5 select a ship model; any other type leaves the path empty. The string
    /// key passed to the loader comes back as the callback's first argument.
    /// </summary>
    public void CreatShip(int id,uint type,bool myship)
    {
        string path = string.Empty;
        switch (type)
        {
            case 1:
                path = "resources/npc/ship/fkt01.x";
                break;
            case 2:
                path = "resources/npc/ship/fkt02.x";
                break;
            case 3:
                path = "resources/npc/ship/fkt03.x";
                break;
            case 4:
                path = "resources/npc/ship/fkt04.x";
                break;
            case 5:
                path = "resources/npc/ship/fkt05.x";
                break;
        }

        if (myship)
            LoadHelp.LoadObject("my", path, ThreadPriority.Normal, LoadShipComplete);
        else
            LoadHelp.LoadObject(id.ToString(), path, ThreadPriority.Normal, LoadShipComplete);   
    }

    /// <summary>
    /// interim is the load key: "my" for the own ship, otherwise the index into CuurentOtherShips.
    /// </summary>
    private void LoadShipComplete(string interim, UnityEngine.Object org)
    {
        // Rebuilds both lists if they are missing, so adding to them below cannot hit null.
        if (m_otherObjs == null)
        {
            m_otherObjs = new List<GameObject>();
            m_otherParticleIndexList = new List<uint>();
        }

        if (interim == "my")
        {
            m_myObj = UnityEngine.Object.Instantiate(org) as GameObject;
            m_myObj.name = "my";
            m_myObj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            // Parented to the player lane's start marker, so the positions below are local to that
            // lane.
            m_myObj.transform.parent = go_playerlie.transform;
            //player

            uint index = 60041100;
            // The effect ID is a base value plus the own convoy's ID.
            index += SingletonObject<ConvoyManager>.GetInst().CuurentMyShip.uiConvoyId;
            m_myParticleIndex = SingletonObject<CParticleManager>.GetInst().CreateGroundEffect(index, m_myObj.transform, true);
            // Seconds left before the convoy's end time.
            m_time = SingletonObject<ConvoyManager>.GetInst().CuurentMyShip.uiEndTime - SingletonBehaviour<ClientMain>.GetInst().GetLongTime();
            CConvoyLoader loder = SingletonObject<CStaticDownload<CConvoyLoader>>.GetInst().GetStaticInfo(SingletonObject<ConvoyManager>.GetInst().CuurentMyShip.uiConvoyId);
            // The elapsed fraction times the negative lane length gives the start z. With a
            // duration of 600, 150 seconds left and a length of 40: (1 - 0.25) * -40 = -30.
            m_myObj.transform.localPosition = new Vector3(0, 0, (1-m_time / loder.MaCheConvoyTime) * -m_playerLength);

            // Linear local move to the lane end's z in the remaining time, keeping x and y, so
            // arrival matches the end time.
            iTween.MoveTo(m_myObj, iTween.Hash(
             "position", new Vector3(m_myObj.transform.localPosition.x, m_myObj.transform.localPosition.y, m_playerend.z),
             "time", m_time,
            "islocal", true,
             "easetype", iTween.EaseType.linear
             ));
            DynamicShader.ReplaceUnSupportShader(m_myObj);

        }
        else
        {
            // Other ships are named "ship" plus their list index.
            GameObject otherShip = UnityEngine.Object.Instantiate(org) as GameObject;
            otherShip.name = "ship" + interim;
            otherShip.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            uint index = 60041106;
            uint particleIndex = 0;
            // Only ships with uiplunderedCount above zero get an effect; each handle is kept so
            // DestoryOtherObj can release it.
            if (SingletonObject<ConvoyManager>.GetInst().CuurentOtherShips[Convert.ToInt16(interim)].uiplunderedCount > 0)
            {
                particleIndex = SingletonObject<CParticleManager>.GetInst().CreateGroundEffect(index, otherShip.transform, true);
                m_otherParticleIndexList.Add(particleIndex);
            }

            // The string key is converted back to the CuurentOtherShips index.
            GetRandomWay(otherShip, Convert.ToUInt32(interim));
            DynamicShader.ReplaceUnSupportShader(otherShip);
        }
        
    }

    /// <summary>
    /// The own ship's particle handle is released only when the ship object still exists.
    /// </summary>
    public void DestroyMyObj()
    {
        if (m_myObj != null)
        {
            UnityEngine.Object.DestroyImmediate(m_myObj);
            SingletonObject<CParticleManager>.GetInst().AddDestroyParticle(m_myParticleIndex);
        }
    }

    /// <summary>
    /// Destroys every tracked ship, then hands each stored particle handle to the particle manager,
    /// emptying both lists.
    /// </summary>
    public void DestoryOtherObj()
    {
        for (int i = 0; i < m_otherObjs.Count; i++)
        {
            if (m_otherObjs[i] != null)
            {
                UnityEngine.Object.DestroyImmediate(m_otherObjs[i]);
            }
        }
        m_otherObjs.Clear();

        for (int i = 0; i < m_otherParticleIndexList.Count; i++)
        {
            SingletonObject<CParticleManager>.GetInst().AddDestroyParticle(m_otherParticleIndexList[i]);
        }
        m_otherParticleIndexList.Clear();
    }
    
    /// <summary>
    /// Fills lanes in order: the first lane takes ships while it has fewer than 3 children, then
    /// the second, and the third takes all the rest. Only the height within the lane is random.
    /// </summary>
    private void GetRandomWay(GameObject go,uint id)
    {
        Protocol.ConvoyInfo convoy = SingletonObject<ConvoyManager>.GetInst().CuurentOtherShips[(int)id];
        CConvoyLoader loder = SingletonObject<CStaticDownload<CConvoyLoader>>.GetInst().GetStaticInfo(convoy.uiConvoyId);        
        m_time = convoy.uiEndTime - SingletonBehaviour<ClientMain>.GetInst().GetLongTime();
        if (go_diyilie.transform.childCount < 3)
        {
            go.transform.parent = go_diyilie.transform;
            // Same elapsed-fraction start formula as the own ship, using this lane's length and
            // the other convoy's times.
            go.transform.localPosition = new Vector3(0,UnityEngine.Random.Range(0, m_diyilieend.y), (1 - m_time / loder.MaCheConvoyTime) * -m_diyilieLength);
            m_otherObjs.Add(go);
            iTween.MoveTo(go, iTween.Hash(
            "position", new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, m_diyilieend.z),
            "time", m_time,
            "islocal", true,
            "easetype", iTween.EaseType.linear
            ));
        }
        else if (go_dierlie.transform.childCount < 3)
        {
            go.transform.parent = go_dierlie.transform;
            go.transform.localPosition = new Vector3(0,UnityEngine.Random.Range(0, m_dierlieend.y), (1 - m_time / loder.MaCheConvoyTime) * -m_dierlieLength);
            m_otherObjs.Add(go);
            iTween.MoveTo(go, iTween.Hash(
            "position", new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, m_dierlieend.z),
            "time", m_time,
            "islocal", true,
            "easetype", iTween.EaseType.linear
            ));
        }
        else
        {
            // The third lane has no cap.
            go.transform.parent = go_disanlie.transform;
            go.transform.localPosition = new Vector3(0,UnityEngine.Random.Range(0, m_disanlieend.y), (1 - m_time / loder.MaCheConvoyTime) * -m_disanlieLength);
            m_otherObjs.Add(go);
            iTween.MoveTo(go, iTween.Hash(
            "position", new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, m_disanlieend.z),
            "time", m_time,
            "islocal", true,
            "easetype", iTween.EaseType.linear
            ));
        }
    }

    /// <summary>
    /// Ships and particles go first, then the scene root and lane objects, then the base scene. The
    /// flag is cleared so the next CreatShip reads lanes from the new scene.
    /// </summary>
    public override void Release()
    {
        DestroyMyObj();

        DestoryOtherObj();

        UnityEngine.Object.DestroyImmediate(sceneobj);
        UnityEngine.Object.DestroyImmediate(go_diyilie);
        UnityEngine.Object.DestroyImmediate(go_dierlie);
        UnityEngine.Object.DestroyImmediate(go_disanlie);
        UnityEngine.Object.DestroyImmediate(go_playerlie);
        base.Release();
        m_getway = false;
    }
}
