/*
 * Wraps the legacy Animation component on a game object to play, time, re-speed and stop clips by
 * name. It remembers the last clip and whether it looped, so that PlayAction can choose between a
 * cut, a blend or a restart. Most methods do nothing, or return 0, when the object has no
 * Animation component or the named clip is missing.
 */
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless), LuaCallCSharp(GenFlag.No)]
public class CAnimation
{
    /// <summary>
    /// The last clip name and its loop flag are set only by PlayAction and decide the fade on its
    /// next call.
    /// </summary>
    private string m_LastActionName;
    private bool m_bLastActionLoop;
    public UnityEngine.Animation m_animation;

    public CAnimation(GameObject obj)
    {
        this.m_animation = obj.GetComponent<UnityEngine.Animation>();
        this.m_LastActionName = string.Empty;
    }

    public float GetLastTime(string aniName)
    {
        if ((null == this.m_animation) || (this.m_animation.GetClip(aniName) == null))
        {
            return 0f;
        }
        if (!string.IsNullOrEmpty(aniName))
        {
            AnimationState state = this.m_animation[aniName];
            return state.length;
        }
        return 0f;
    }

    public float GetLastTime(eActionState state)
    {
        // The state is first mapped to a clip name; 0 is returned if no name maps to it or the
        // clip is absent.
        string actionName = stStateData.GetActionName(state);
        if (!string.IsNullOrEmpty(actionName) && (null != this.m_animation) && (this.m_animation.GetClip(actionName) != null))
        {
            AnimationState state2 = this.m_animation[actionName];
            return state2.length;
        }
        return 0f;
    }

    public void PlayAction(string aniName, float fSpeed, bool bLoop)
    {
        if (null != this.m_animation)
        {
            if (this.m_animation.GetClip(aniName) != null)
            {
                WrapMode mode = WrapMode.Default;
                if (bLoop)
                {
                    mode = WrapMode.Loop;
                }
                this.m_animation[aniName].wrapMode = mode;
                this.m_animation[aniName].layer = 1;
                this.m_animation[aniName].speed = fSpeed;
                this.m_animation[aniName].weight = 1f;
                // A new clip blends in over 0.3 s only when both the old and the new clip loop;
                // otherwise it cuts in at once, so a looping clip followed by a one-shot snaps
                // over.
                if (this.m_LastActionName != aniName)
                {
                    float fadeLength = 0f;
                    if (this.m_bLastActionLoop && bLoop)
                    {
                        fadeLength = 0.3f;
                    }
                    this.m_animation.CrossFade(aniName, fadeLength, PlayMode.StopAll);
                }
                else
                {
                    // Playing the same clip again queues a fresh copy that starts now and fades in
                    // over 0.3 s, so the clip restarts instead of being ignored.
                    this.m_animation.CrossFadeQueued(aniName, 0.3f, QueueMode.PlayNow, PlayMode.StopAll);
                }
                // These are stored only after a clip is found, so asking for a missing clip keeps
                // the previous name and loop flag.
                this.m_bLastActionLoop = bLoop;
                this.m_LastActionName = aniName;
            }
        }
    }

    public void SetSpeed(string aniName, float fSpeed)
    {
        if (null != this.m_animation)
        {
            if (this.m_animation.GetClip(aniName) != null)
            {
                // Changes the playing speed without restarting or re-fading the clip.
                this.m_animation[aniName].speed = fSpeed;
            }
        }
    }

    public void StopAllAnimation()
    {
        if (null != this.m_animation)
        {
            this.m_animation.Stop();
        }
    }

    public void StopAnimation(string aniName)
    {
        if (null != this.m_animation)
        {
            this.m_animation.Stop(aniName);
        }
    }
}
