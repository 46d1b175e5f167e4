/*
 * Places a ground effect either at a fixed position and rotation, or following a transform's
 * BP_Buff bone (or the transform itself when that bone is missing). Placement applies the
 * configured yaw offset and local offset once, at load. Afterwards only the follow variant
 * updates, copying the source position each frame. Loading one particular effect key during the
 * battle guide also pauses the game and sets up guide UI.
 */
using UnityEngine;


[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class CGroundParticle : CParticle
{
    private Vector3 m_position;
    private Vector3 m_eulerAngels;
    private Transform m_srcTrans;
    private eGroundParticle m_groundType;

    public CGroundParticle(uint uiParticleIndex, uint uiParticleType, Vector3 position, Vector3 eulerAngles, bool bIgnorePause)
        : base(uiParticleIndex, uiParticleType, bIgnorePause, false)
    {
        m_position = position;
        m_eulerAngels = eulerAngles;
        m_groundType = eGroundParticle.LocationType;
    }

    public CGroundParticle(uint uiParticleIndex, uint uiParticleType, Transform srcTrans, bool bIgnorePause)
        : base(uiParticleIndex, uiParticleType, bIgnorePause, false)
    {
        Transform buffTrans = Common.GetBone(srcTrans, "BP_Buff");
        if (null == buffTrans)
        {
            buffTrans = srcTrans;
        }
        // The follow variant starts from the bone's current position and rotation, so the
        // load-time placement matches it.
        m_srcTrans = buffTrans;
        m_position = m_srcTrans.position;
        m_eulerAngels = m_srcTrans.rotation.eulerAngles;
        m_groundType = eGroundParticle.ChasetType;
    }

    protected override void LoadParticleCompleted(GameObject o, params object[] args)
    {
        base.LoadParticleCompleted(o, args);
        if (null == o)
        {
            return;
        }
		// When this key loads while the battle guide check passes, the game is paused and the
		// guide is entered with a set effect and hint position. The guide type is then marked
		// Finish at step 0.
		if(m_pParticleInfo.GetKey()==60040202&&SingletonObject<BattleGuideManager>.GetInst().CheckEnterBattleGuide(eGuideType.BattleGuide))
		{
            SingletonObject<CGameConfig>.GetInst().Pause = true;
            SingletonObject<AutoBattleMediator>.GetInst().SetShangBiActive(true);
            SingletonObject<BattleGuideMediator>.GetInst().SetEffect(new Vector3(0f, 3.23f, 0f), new Vector3(1.35f, 1.35f, 1f), new Vector3(0f,0f,0f));
            SingletonObject<BattleGuideManager>.GetInst().EnterBattleGuide(SingletonObject<AutoBattleMediator>.GetInst().GetKeyValue(), SingletonObject<BattleInfoMediator>.GetInst(),false,true,1);
			SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiPos(new Vector3(-100f,375f,0f),2);
			SingletonObject<BattleGuideMediator>.GetInst().SetShouZhiScale(new Vector3(-1f,1f,1f));
			SingletonObject<BattleGuideManager>.GetInst().CurrentGuideType = eGuideType.Finish;
			SingletonObject<BattleGuideManager>.GetInst().CurStep = 0;
		}
        SetParticleSimulationSpace(false);
        MyTrans.position = m_position;
        Quaternion temp = MyTrans.rotation;
        // Setting Euler angles on a copy and assigning it back replaces the whole rotation,
        // because Quaternion is a struct.
        temp.eulerAngles = m_eulerAngels;
        MyTrans.rotation = temp;

        MyTrans.rotation = MyTrans.rotation * Quaternion.Euler(new Vector3(0, m_pParticleInfo.GetOffsetAngel(), 0));
        MyTrans.position += MyTrans.forward * m_offsetPos.x + MyTrans.up * m_offsetPos.y + MyTrans.right * -m_offsetPos.z;

        SetParticleSimulationSpace(true);
        SetActive(o, true);
    }

    public override void Update()
    {
        base.Update();
        // The fixed variant has no source transform, so it always returns here.
        if (m_state != eParticleState.Update || null == MyTrans || null == m_srcTrans)
        {
            return;
        }

        if (m_groundType == eGroundParticle.ChasetType)
        {
            // Only the position is copied, which also drops the load-time offset; rotation stays
            // as set at load.
            MyTrans.position = m_srcTrans.position;
        }
    }
}
