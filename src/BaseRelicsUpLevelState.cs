/*
 * Base for relic level-up states: GetState reports the RelicesUpLevelState given at construction,
 * EnterState stores the RelicsLoading subclasses use, and UpData and LeaveState are empty hooks.
 */
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class BaseRelicsUpLevelState
{
    protected RelicesUpLevelState m_state;
    protected RelicsLoading mRelics;
    public BaseRelicsUpLevelState(RelicesUpLevelState state)
    {
        m_state = state;
    }

    public virtual void UpData()
    {
    }

    public virtual void EnterState(RelicsLoading mRelics)
    {
        this.mRelics = mRelics;
    }

    public virtual void LeaveState()
    {
    }

    public RelicesUpLevelState GetState()
    {
        return m_state;
    }
}
