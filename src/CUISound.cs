/*
 * UI sound clip that the constructor loads by id through the audio table. The load callback stores
 * the clip and asks the UI manager to refresh its sounds, and Releace unloads the clip by its
 * path.
 */
using UnityEngine;
using System;

[XLua.Hotfix]
[XLua.LuaCallCSharp]
public class CUISound
{
    public AudioClip clip = null;

    public string path;

    public CUISound(uint dwSoundID,bool bSaveInMemory)
    {
        CAudioLoader staticInfo = SingletonObject<CStaticDownload<CAudioLoader>>.GetInst().GetStaticInfo(dwSoundID);
        // When the id has no table entry, the object is kept with neither a path nor a clip.
        if (staticInfo == null)
        {
            MyLog.LogError("can't find audio:" + dwSoundID);
            return;
        }

        path = staticInfo.GetPath();

        LoadHelp.LoadObject(string.Empty, path, ThreadPriority.Normal, LoadSoundCompleted, false, bSaveInMemory);
    }

    void LoadSoundCompleted(string interim, UnityEngine.Object asset)
    {
        if (null == asset)
        {
            return;
        }

        // An asset that is not a clip leaves clip null, but the UI refresh still runs.
        clip = asset as AudioClip;

        SingletonObject<UIManager>.GetInst().RefreshUISound();
    }

    public AudioClip GetClip()
    {
        return clip;
    }

    public void SetVolume(float volume)
    {

    }

    public void Releace()
    {
        LoadHelp.RemoveObject(path,true);     
    }

}
