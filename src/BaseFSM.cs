/*
 * Provides a finite state machine over boxed enum values, together with a keyed parameter store.
 * Callers register entry, exit and update callbacks per state, plus transitions keyed by a (state,
 * event) pair. Init enters the first state. Update is then called each frame to run the update
 * callbacks and to drain events queued with TriggerEventQueued. TriggerEvent finds the transition
 * for the current state and runs the exit, transition and entry callbacks before switching state,
 * and TransitionKey and TransitionValue are the key and value of that table.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using XLua;
using System.Text;

public struct TransitionKey
{
    public readonly Enum fromStateValue;
    public readonly Enum eventValue;

    public TransitionKey(Enum fromStateValue, Enum eventValue)
    {
        this.fromStateValue = fromStateValue;
        this.eventValue = eventValue;
    }

    /// <summary>
    /// The hash combines the type name and member name of both values, so it agrees with Equals,
    /// which requires the same enum type and value on both sides. The type name keeps same-named
    /// members of different enums from hashing alike.
    /// </summary>
    public override int GetHashCode()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(fromStateValue.GetType().ToString());
        sb.Append(".");
        sb.Append(fromStateValue.ToString());
        sb.Append("_");

        sb.Append(eventValue.GetType().ToString());
        sb.Append(".");
        sb.Append(eventValue.ToString());
        return sb.ToString().GetHashCode();
    }

    public override bool Equals(object ob)
    {
        if (ob is TransitionKey)
        {
            TransitionKey other = (TransitionKey)ob;
            return this.fromStateValue.Equals(other.fromStateValue) && this.eventValue.Equals(other.eventValue);
        }
        return false;
    }
}

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class TransitionValue
{
    public EventAction action;
    public Enum toStateValue;

    public TransitionValue(Enum toStateValue, EventAction action)
    {
        this.toStateValue = toStateValue;
        this.action = action;
    }
}

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CSimpleFSM
{
    Enum m_currentState;

    InitAction m_initAction;

    UpdateAction m_preUpdate;
    UpdateAction m_lateUpadate;

    Dictionary<TransitionKey, TransitionValue> m_transitions = new Dictionary<TransitionKey, TransitionValue>();
    Dictionary<Enum, EntryAction> m_entrys = new Dictionary<Enum, EntryAction>();
    Dictionary<Enum, ExitAction> m_exits = new Dictionary<Enum, ExitAction>();
    Dictionary<Enum, UpdateAction> m_stateUpdates = new Dictionary<Enum, UpdateAction>();

    Queue<Enum> m_eventQueue = new Queue<Enum>();

    public event EventAction TransitionEvent;
    public event EntryAction EnterStateEvent;
    public event ExitAction LeaveStateEvent;

    public event FSMEventHandler FSMEvent;

    public CSimpleFSM() 
    {
    }

    public Enum CurrentState 
    { 
        get 
        {
            return m_currentState;
        } 
    }

    Hashtable m_paramTable = new Hashtable();
    Hashtable m_paramTableSnapshots = new Hashtable();
    public bool ExistParam(string key)
    {
        return m_paramTable.Contains(key);
    }

    public void StoreParam<T>(string key, T value)
    {
        if (m_paramTable.Contains(key))
        {
            m_paramTable[key] = value;
        }
        else
        {
            m_paramTable.Add(key, value);
        }
    }

    /// <summary>
    /// Values are stored as object, so T must match the stored type or the cast throws; a missing
    /// key gives default(T).
    /// </summary>
    public T GetParam<T>(string key)
    {
        if (m_paramTable.Contains(key))
        {
            return (T)m_paramTable[key];
        }
        else
        {
            return default(T);
        }
    }

    public void RemoveParam(string key)
    {
        if (m_paramTable.Contains(key))
        {
            m_paramTable.Remove(key);
        }
    }

    /// <summary>
    /// Hashtable.Clone is shallow: later StoreParam calls leave the snapshot untouched, but a
    /// reference-type value is shared between the live table and its snapshots.
    /// </summary>
    public void TakeParamSnapshot(string name)
    {
        m_paramTableSnapshots[name] = m_paramTable.Clone();
    }

    public bool ApplyParamSnapshot(string name)
    {
        if (m_paramTableSnapshots.Contains(name))
        {
            // Cloning again on apply keeps the stored snapshot unchanged, so the same snapshot can
            // be applied more than once.
            m_paramTable = (Hashtable)((Hashtable)m_paramTableSnapshots[name]).Clone();
            return true;
        }
        return false;
    }

    public void DropParamSnapshot(string name)
    {
        if (m_paramTableSnapshots.Contains(name))
        {
            m_paramTableSnapshots.Remove(name);
        }
    }

    // 添加Action
    public void AddInit(InitAction init)
    {
        m_initAction = init;
    }

    public void AddPreUpdate(UpdateAction preUpdate)
    {
        m_preUpdate = preUpdate;
    }

    public void AddUpdate(Enum state, UpdateAction action)
    {
        m_stateUpdates[state] = action;
    }

    public void AddLateUpdate(UpdateAction lateUpdate)
    {
        m_lateUpadate = lateUpdate;
    }

    /// <summary>
    /// Registering the same (state, event) pair again replaces the earlier target and action, just
    /// as the other Add methods replace the callback for their state.
    /// </summary>
    public void AddTransistion(Enum fromStateValue, Enum eventValue, Enum toStateValue, EventAction action)
    {
        TransitionKey transitionId = new TransitionKey(fromStateValue, eventValue);
        TransitionValue transitionValue = new TransitionValue(toStateValue, action);
        m_transitions[transitionId] = transitionValue;
    }

    public void AddEntry(Enum state, EntryAction action)
    {
        m_entrys[state] = action;
    }

    public void AddExit(Enum state, ExitAction action)
    {
        m_exits[state] = action;
    }

    // 状态机开动起来吧
    public void Init(Enum initState)
    {
        // The entry callback runs before m_currentState is set, so inside it CurrentState still
        // shows the previous state, which is null on the first start. EnterStateEvent is not
        // raised here.
        if (m_initAction != null)
            m_initAction(initState);

        if (m_entrys.ContainsKey(initState))
        {
            EntryAction entryAction = m_entrys[initState];
            if (entryAction != null)
            {
                entryAction(initState);
            }
        }

        m_currentState = initState;
    }

    //放入队列，每帧触发
    public void TriggerEventQueued(Enum eventValue)
    {
        m_eventQueue.Enqueue(eventValue);
    }

    public void TriggerEvent(Enum eventValue)
    {
        // FSMEvent sees every event, including one with no transition from the current state; such
        // an event is otherwise ignored.
        if (FSMEvent != null)
        {
            FSMEvent(eventValue);
        }

        bool isdis = false;

        TransitionKey transitionId = new TransitionKey(m_currentState, eventValue);

        if (m_transitions.ContainsKey(transitionId))
        {
            TransitionValue transitionValue = m_transitions[transitionId];
            // A transition back to the same state runs only its action: the exit and entry
            // callbacks are skipped and the state is kept.
            if (transitionId.fromStateValue.Equals(transitionValue.toStateValue))
            {
                isdis = true;
            }


            /* 离开前一个状态 */
            if (!isdis)
            {
                // LeaveStateEvent is raised only when an exit callback is registered for the
                // state, and EnterStateEvent only when an entry callback is registered;
                // TransitionEvent requires a transition action.
                if (m_exits.ContainsKey(transitionId.fromStateValue))
                {
                    ExitAction exitAction = m_exits[transitionId.fromStateValue];
                    if (exitAction != null)
                    {
                        exitAction(transitionId.fromStateValue);
                    }
                    if (LeaveStateEvent != null)
                    {
                        LeaveStateEvent(transitionId.fromStateValue);
                    }
                }
            }

            /* 动作 */
            if (transitionValue.action != null)
            {
                transitionValue.action(transitionId.fromStateValue, transitionId.eventValue, transitionValue.toStateValue);

                if (TransitionEvent != null)
                {
                    TransitionEvent(transitionId.fromStateValue, transitionId.eventValue, transitionValue.toStateValue);
                }
            }

            /* 进入目标状态 */
            if (!isdis)
            {
                if (m_entrys.ContainsKey(transitionValue.toStateValue))
                {
                    EntryAction entryAction = m_entrys[transitionValue.toStateValue];
                    if (entryAction != null)
                    {
                        entryAction(transitionValue.toStateValue);
                    }
                    if (EnterStateEvent != null)
                    {
                        EnterStateEvent(transitionValue.toStateValue);
                    }
                }
            }

            /* 切换状态 */
            if (!isdis)
            {
                // The state switches last, so every callback above sees the old state, and a
                // TriggerEvent called from inside them is matched against that old state.
                m_currentState = transitionValue.toStateValue;
            }
        }
    }

    public void Update()
    {
        if (m_preUpdate != null)
        {
            m_preUpdate(m_currentState);
        }

        // The null check comes first because Dictionary.ContainsKey throws on a null key, which is
        // what m_currentState holds before Init or after Clear.
        if (m_currentState != null && m_stateUpdates.ContainsKey(m_currentState))
        {
            m_stateUpdates[m_currentState](m_currentState);
        }

        if (m_lateUpadate != null)
        {
            m_lateUpadate(m_currentState);
        }

        /* 出队处理 */
        while (m_eventQueue.Count > 0)
        {
            // Events queued by the callbacks above, or by transitions run inside this loop, are
            // all handled before Update returns.
            Enum queuedEvent = m_eventQueue.Dequeue();
            TriggerEvent(queuedEvent);
        }
    }

    // 清空状态机
    public void Clear()
    {
        // Clear keeps m_preUpdate, m_lateUpadate and all event subscribers.
        m_currentState = null;

        m_initAction = null;

        m_transitions.Clear();
        m_entrys.Clear();
        m_exits.Clear();
        m_stateUpdates.Clear();

        m_eventQueue.Clear();

        m_paramTable.Clear();
        m_paramTableSnapshots.Clear();
    }
}
