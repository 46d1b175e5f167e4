/*
 * Keeps every live particle effect in a dictionary keyed by a counter-issued index, and defers
 * adding and removing them so the per-frame loop never changes the dictionary while walking it.
 * Each Create method checks the effect type against the static particle table, draws a fresh
 * index, builds the matching particle subclass and queues it. Callers get the index back at once
 * and use it later with GetParticle or AddDestroyParticle. Update drains the create queue, then
 * the destroy queue, then ticks every registered particle. Release and Pause act only on particles
 * already in the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class CParticleManager : SingletonObject<CParticleManager> {
    /// <summary>
    /// Counter behind GetEmptyIndex, so indexes rise with each issued effect.
    /// </summary>
    private uint m_nIndex;
    /// <summary>
    /// Registered particles by index; only Update, Release and the direct AddParticle overloads
    /// change it.
    /// </summary>
    private Dictionary<uint, CParticle> m_ParticleDict = new Dictionary<uint, CParticle>();

    /// <summary>
    /// Particles built this frame, moved into the dictionary by the next Update.
    /// </summary>
    private List<CParticle> m_CreateList = new List<CParticle>();
    /// <summary>
    /// Indexes queued for release, kept unique by AddDestroyParticle and emptied by Update.
    /// </summary>
    private List<uint> m_DestroyList = new List<uint>();

    /// <summary>
    /// ERROR:index는 여기서 지정 가능하지만, 밖에서 지정하면 여기서 가지고 있는 인덱스와 어긋나 버린다. 따라서 밖에서 따로 인덱스를 지정할 수는 없다.
    /// IMPORTANT:해당 클래스는 error가 없다. 냅두는게 아닌 이런 방식으로 설계되어 있는 것이다.
    /// </summary>
    /// <returns></returns>
    public uint GetEmptyIndex() {
        // The counter is bumped before it is returned, so the first index is 1 and 0 stays free as
        // the failure value the Create methods return.
        m_nIndex++;
        return m_nIndex;
    }

    public void AddParticle(CParticle pParticle) {
        // A duplicate index is dropped without a message, unlike the two-argument overload below.
        uint uiParticleIndex = pParticle.GetParticleIndex();
        if (!m_ParticleDict.ContainsKey(uiParticleIndex)) {
            m_ParticleDict.Add(uiParticleIndex, pParticle);
        }

    }

    public void AddParticle(uint index, CParticle pParticle) {
        if (!m_ParticleDict.ContainsKey(index)) {
            m_ParticleDict.Add(index, pParticle);
        }
        else {
            Debug.LogError("CParticleManager AddParticle(uint index, CParticle pParticle) has same index : " + index +
                "\t typeof : " + pParticle.GetType());
        }
    }

    //particle release.
    private void RemoveParticle(uint uiParticleIndex) {
        // Unknown indexes are ignored, so a destroy queued for a particle that was never
        // registered does nothing.
        if (m_ParticleDict.ContainsKey(uiParticleIndex)) {
            // The particle is released with the Memory destroy type before its entry is dropped.
            m_ParticleDict[uiParticleIndex].Release(eObjectDestroyType.Memory);
            m_ParticleDict.Remove(uiParticleIndex);
        }
    }

    public CParticle GetParticle(uint uiParticleIndex) {
        if (m_ParticleDict.ContainsKey(uiParticleIndex)) {
            return m_ParticleDict[uiParticleIndex];
        }
        return null;
    }

    /// <summary>
    /// A particle whose info is null is discarded here, yet its index has already gone to the
    /// caller, so GetParticle will return null for it.
    /// </summary>
    public void AddCreateParticle(CParticle particle) {
        if (particle.GetParticleInfo() == null)
            return;

        m_CreateList.Add(particle);
    }

    public void AddDestroyParticle(uint uiParticleIndex) {
        // Several scans may queue the same index in one frame, and the check keeps just one entry.
        if (!m_DestroyList.Contains(uiParticleIndex))
            m_DestroyList.Add(uiParticleIndex);
    }

    /// <summary>
    /// npc가 델 때 같이 deadEffect가 돌 수 있다.
    /// 그 때 중복된 deadEffect는 다 지움.
    /// </summary>
    public void DestroySameBindEffect(CParticle particle, uint uiParticleID, GameObject parent) {
        // The loop only queues indexes and never removes anything, because removing while
        // enumerating the dictionary would throw.
        foreach (var item in m_ParticleDict) {
            if (item.Value == particle) continue;

            CParticleLoader info = item.Value.GetParticleInfo();
            if (info == null)
                continue;

            if (info.GetKey() != uiParticleID)
                continue;

            // Particles whose State, cast to int, is below 2 are left alone.
            if ((int)item.Value.State < 2)
                continue;

            CBindParticle bindParticle = item.Value as CBindParticle;

            if (bindParticle == null || bindParticle.Parent != parent)
                continue;

            AddDestroyParticle(item.Key);
        }
    }

    public void DestoryEffectOnNpcDead(GameObject npcObject) {
        CParticle particle;
        foreach (var item in m_ParticleDict) {
            particle = item.Value;
            // Only bind particles have a Parent, so other kinds are passed over.
            if (particle is CBindParticle) {
                if (((CBindParticle)particle).Parent.Equals(npcObject)) {
                    AddDestroyParticle(item.Key);
                }
            }
        }
    }

    /// <summary>
    /// 檢查特效表是否有指定的特效
    /// </summary>
    /// <param name="uiParticleType"></param>
    /// <returns></returns>
    public bool IsAvailableEffect(uint uiParticleType) {
        // An effect type is usable only if the static particle table returns a row for it.
        var staticInfo = SingletonObject<CStaticDownload<CParticleLoader>>.GetInst().GetStaticInfo(uiParticleType);
        if (staticInfo == null) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 摄像机黑白、模糊等效果。
    /// </summary>
    /// <param name="uiParticleType"></param>
    /// <returns></returns>
    public uint CreateCameraEffect(uint uiParticleType) {
        // An unknown type returns 0 and consumes no index.
        if (!IsAvailableEffect(uiParticleType)) {
            return 0;
        }

        uint index = GetEmptyIndex();

        CCameraParticle cameraParticle = new CCameraParticle(index, uiParticleType);

        AddCreateParticle(cameraParticle);
        return index;
    }

    public uint CreateBindEffect(uint dwParticleType, GameObject pParent, bool bPushCongener = false, bool bIgnorePause = false) {
        if (!IsAvailableEffect(dwParticleType)) {
            return 0;
        }

        uint index = GetEmptyIndex();
        CBindParticle tBindParticle = new CBindParticle(index, dwParticleType, pParent, bPushCongener, bIgnorePause);
        AddCreateParticle(tBindParticle);

        return index;
    }

    public uint CreateGroundEffect(uint dwParticleType, Vector3 position, Vector3 eulerAngles = default(Vector3), bool bIgnorePause = false) {
        if (!IsAvailableEffect(dwParticleType))
            return 0;

        uint index = GetEmptyIndex();

        CGroundParticle groundParticle = new CGroundParticle(index, dwParticleType, position, eulerAngles, bIgnorePause);
        AddCreateParticle(groundParticle);

        return index;
    }

    public uint CreateGroundEffect(uint dwParticleType, Transform srcTrans, bool bIgnorePause = false) {
        if (!IsAvailableEffect(dwParticleType))
            return 0;

        uint index = GetEmptyIndex();

        CGroundParticle groundParticle = new CGroundParticle(index, dwParticleType, srcTrans, bIgnorePause);
        AddCreateParticle(groundParticle);
        return index;
    }

    public uint CreateNonChaselParticle(uint dwParticleType, Transform scrTrans, Vector3 dstPosition, CParticleHitInfo hitInfo = null, bool isSimulation = false) {
        if (!IsAvailableEffect(dwParticleType))
            return 0;

        uint index = GetEmptyIndex();

        CNonChaseFlyParticle particle = new CNonChaseFlyParticle(index, dwParticleType, scrTrans, dstPosition, hitInfo, isSimulation);

        AddCreateParticle(particle);

        return index;
    }

    public uint CreateChaseParticle(uint dwParticleType, Transform scrTrans, CParticleHitInfo hitInfo = null, bool isSimulation = false) {
        if (!IsAvailableEffect(dwParticleType))
            return 0;

        uint index = GetEmptyIndex();

        CChaseFlyParticle particle = new CChaseFlyParticle(index, dwParticleType, scrTrans, hitInfo, isSimulation);

        AddCreateParticle(particle);

        return index;
    }

    public uint CreateChangeMaterial(uint dwParticleType, CBaseNpc pNpc) {
        if (!IsAvailableEffect(dwParticleType))
            return 0;

        uint index = GetEmptyIndex();

        CChangeMaterialParticle particle = new CChangeMaterialParticle(index, dwParticleType, pNpc);
        // Unlike the other Create methods, this particle is registered at once rather than queued,
        // so GetParticle finds it before the next Update and no info check applies.
        AddParticle(index, particle);

        return index;
    }

    public uint CreateLineParticle(uint uiParticleType, Transform srcTrans, Transform targetTrans, stLineInfo lineInfo, CParticleHitInfo hitInfo = null, bool bIgnorePause = false, bool isSimulation = false) {
        if (!IsAvailableEffect(uiParticleType))
            return 0;

        uint index = GetEmptyIndex();

        CLineParticle lineParticle = new CLineParticle(index, uiParticleType, srcTrans, targetTrans, lineInfo, hitInfo, bIgnorePause, isSimulation);
        AddCreateParticle(lineParticle);

        return index;
    }

    public uint CreateHookEffect(uint dwParticleType, GameObject pParent) {
        if (!IsAvailableEffect(dwParticleType))
            return 0;

        uint index = GetEmptyIndex();

        CHookParticle hookParticle = new CHookParticle(index, dwParticleType, pParent);
        AddCreateParticle(hookParticle);

        return index;
    }

    public void Release() {
        foreach (var item in m_ParticleDict) {
            // The UnloadAll destroy type is used here instead of the Memory type used for single
            // removals.
            item.Value.Release(eObjectDestroyType.UnloadAll);
        }

        m_ParticleDict.Clear();

        // After the particles are released, the shared particle system factory is told to clear
        // all its memory.
        SingletonObject<ParticleSystemFactory>.GetInst().ClearAllMemory();
    }

    public void Pause(bool bPause) {
        foreach (var item in m_ParticleDict) {
            item.Value.Pause(bPause);
        }
    }

    public void Update() {
        // Creations are applied before destructions. A particle created and queued for destruction
        // in the same frame is therefore registered first, so RemoveParticle can find and release
        // it.
        int nListCount = m_CreateList.Count;
        if (nListCount > 0) {
            for (int i = 0; i < nListCount; ++i) {
                AddParticle(m_CreateList[i]);
            }
            m_CreateList.Clear();
        }

        nListCount = m_DestroyList.Count;
        if (nListCount > 0) {
            for (int i = 0; i < nListCount; ++i) {
                RemoveParticle(m_DestroyList[i]);
            }
            m_DestroyList.Clear();
        }

        //update
        if (m_ParticleDict.Count > 0) {
            // Only particles already in the dictionary are ticked; anything queued while this loop
            // runs waits for the next frame.
            foreach (var item in m_ParticleDict)
                item.Value.Update();
        }
    }
}
