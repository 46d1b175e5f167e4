/*
 * Shows a spinning busy circle with a full-screen collider that catches clicks behind it, and
 * keeps it open by reference count. Each Open adds one and each Close removes one; the panel
 * really closes only at zero. A ten-second timer restarts on activity, and when it expires Update
 * forces a Close. SetLock(true) keeps the panel visible after the count reaches zero, until
 * SetLock(false) or RealClose.
 */
using UnityEngine;

[XLua.Hotfix]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class LoadingCircleMediator : BaseMediator
{
    private const float mTime = 10.0f;

    private Transform loadingCircle;
    private Timer timeOut;

    /// <summary>
    /// Example: two Opens make this 2; one Close leaves 1, restarts the timer and keeps the panel
    /// up.
    /// </summary>
    private int openNum;

   private bool mlock;

    public LoadingCircleMediator()
    {
    }

    protected override void AddEvent()
    {
        timeOut = new Timer();

        CSprite sprite = panel.GetElementBase("(Sprite)circle") as CSprite;
        loadingCircle = sprite.ElementObj.transform;
        BoxCollider m_Collider = panel.ElementObj.GetComponent<BoxCollider>();
        if (m_Collider == null)
        {
            m_Collider = panel.ElementObj.AddComponent<BoxCollider>();
        }
        m_Collider.center = new Vector3(0.0f,0.0f, 0.0f);
        // Sized in screen pixels and left as a non-trigger so it blocks input across the screen.
        m_Collider.size = new Vector3(Screen.width,Screen.height);
        m_Collider.isTrigger = false;     
    }

    public void SetLock(bool isLock)
    {
        mlock = isLock;
        if(!mlock)
        {
            RealClose();
        }
    }


    /// <summary>
    /// When already open, this only extends the timeout without adding to openNum, so no matching
    /// Close is needed.
    /// </summary>
    public void ResetOpen()
    {
        if(!IsOpen)
        {
            Open();
        }
        else
        {
            if(timeOut != null)
            {
               timeOut.SetTimer(mTime);
            }
          
        }
    }

    public override void Open()
    {
        base.Open();

        if (timeOut == null)
        {
            timeOut = new Timer();
        }

        ++openNum;
        // Only the first open starts the timer; later opens rely on Close or ResetOpen to restart
        // it.
        if (openNum == 1)
        {
            timeOut.SetTimer(mTime);
        }
    }



    public override void Close(CButton source = null)
    {
        if (!IsOpen)
        {
            return;
        }

        --openNum;
        if (openNum > 0)
        {
            if (timeOut != null)
            {
                timeOut.SetTimer(mTime);
            }
            return;
        }
        openNum = 0;

        if (timeOut != null)
        {
            timeOut.Release();
        }
        // When locked, the count and timer are cleared but the panel stays visible until it is
        // unlocked.
        if(mlock)
        {
            return;
        }

        base.Close(source);
    }

    public void RealClose()
    {
        if(mlock)
        {
            mlock = false;
        }

        openNum = 0;

        if (timeOut != null)
        {
            timeOut.Release();
        }

        base.Close();
    }

    public override void Update()
    {
        if (loadingCircle == null)
        {
            return;
        }

        // On expiry, a locked circle with a count of zero is forced shut. Otherwise one Close is
        // applied, which leaves the panel open if other opens remain.
        if (timeOut.IsExpired())
        {
            if(mlock&&openNum==0)
            {
                RealClose();
            }
            else
            {
                Close();

            }
            return;
        }
        // Turns 360 degrees per second about z, scaled by the frame time.
        loadingCircle.Rotate(new Vector3(0.0f, 0.0f, 360.0f) * TimerEx.DeltaTime);
    }
}
