/*
 * Runs the loading screen. On Open it zeroes the progress bar and shows a random tip. Update then
 * polls CLoadingManager's progress and swaps in a new tip about every five seconds. Tips come from
 * the CTipsLoader table in CStaticDownload. When that table is null or empty, RandomTips clears
 * m_isLoading, which stops both tip rotation and progress polling until the next Open. The
 * SetLoadingText overloads write the intro text, the title and an optional picture.
 */
using System.Collections.Generic;
using UnityEngine;

[XLua.Hotfix]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class LoadingMediator : BaseMediator
{
    private CUITexture m_bgSpr;
    private CSprite loadingMap;
    private CLabel mapName;
    private CLabel mapIntro;
    private CLabel mapIntro2;
    private CLabel progress;
    private CProgressBar processBar;
    private UIAtlas m_atlas;

    private GameObject loadingGame;

    private int m_startTime;
    /// <summary>
    /// Gates all work in Update. It is set again on each Open and cleared by Close, or by
    /// RandomTips when no tips exist.
    /// </summary>
    private bool m_isLoading = true;

    public LoadingMediator()
    {
        loadingGame = Resources.Load("Loading/panel_game_loading") as GameObject;
        if (loadingGame == null)
        {
            Debug.LogError("can't find the game object");
        }
    }

    protected override void AddEvent()
    {
        m_bgSpr = panel.GetElementBase("(Texture)loading_background") as CUITexture;
        loadingMap = panel.GetElementBase("(Sprite)loading_map") as CSprite;
        mapName = panel.GetElementBase("(Label)map_name")as CLabel;
        mapIntro = panel.GetElementBase("(Label)map_introduce")as CLabel;
       
        progress = panel.GetElementBase("(Label)progress") as CLabel;

        processBar = panel.GetElementBase("(ProgressBar)process") as CProgressBar;

        GameObject load = Resources.Load("Loading/Loading_atlas") as GameObject;

        BackgroundAnchor m_anchorBK = m_bgSpr.ElementObj.AddComponent<BackgroundAnchor>();
        m_anchorBK.anchor = BackgroundAnchor.BKAnchor.Anchor_x_y;

        ProcessAnchor m_loadProcess = processBar.ElementObj.AddComponent<ProcessAnchor>();
        m_loadProcess.anchor = ProcessAnchor.BKAnchor.Anchor_x_y;
    }


    public override void Open()
    {
        base.Open();

        if (IsOpen)
        {
            m_isLoading = true;
            // Stored as whole seconds of RealTime; Update compares the clock against this value
            // plus 5 to time the next tip.
            m_startTime = Mathf.RoundToInt(RealTime.time);
            RandomTips();
            //progressBar
            if (m_isLoading)
            {           
                // Runs after RandomTips, which may have cleared m_isLoading; in that case the bar
                // and label keep their old values.
                progress.Text = "0%";
                processBar.SetValue(0.0f);
            }         
        }
    }


    public override void Update()
    {
        base.Update();
        if (m_isLoading)
        {
            // Compares rounded seconds for equality. For example, a start of 12 gives a new tip in
            // a frame where the time rounds to 17, and the count then restarts from 17.
            if (Mathf.RoundToInt(RealTime.time) == m_startTime + 5)
            {
                RandomTips();  
                m_startTime = Mathf.RoundToInt(RealTime.time);
            }
            // The bar only moves forward. It changes only when the manager reports more than the
            // bar shows: 0.42 over 0.30 sets 0.42 and "42%", while a lower value is ignored.
            if (null != processBar && SingletonObject<CLoadingManager>.GetInst().GetProgress()>processBar.GetValuePercent())
            {
                processBar.SetValue(SingletonObject<CLoadingManager>.GetInst().GetProgress());
                progress.Text = Mathf.RoundToInt(SingletonObject<CLoadingManager>.GetInst().GetProgress() * 100) + "%";
            }
        }     
    }

    public override void Close(CButton source = null)
    {
        base.Close(source);
        m_isLoading = false;
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();
    
    }

    public  void RandomTips()
    {
        Dictionary<uint, CTipsLoader> dict = SingletonObject<CStaticDownload<CTipsLoader>>.GetInst().GetDict();
        if (dict != null && dict.Count > 0)
        {
            // Copies the dictionary values into a list and drops repeats, so a tip stored under
            // several keys is no more likely to be picked.
            List<CTipsLoader> list = new List<CTipsLoader>();
            foreach (var item in dict)
            {
                if (!list.Contains(item.Value))
                {
                    list.Add(item.Value);
                }
            }
            int tempCount = list.Count;
            // With int arguments the upper bound is excluded, so the index runs from 0 to Count-1.
            int randomNumber = UnityEngine.Random.Range(0, tempCount);
            SetLoadingText(list[randomNumber].loadtips, list[randomNumber].picpath);
        }
        else
        {
            m_isLoading = false;
        }

       
    }

    public void SetLoadingText(string introText)
    {
        SetLoadingText(introText, null);
    }

    public void SetLoadingText(string introText, string relationPicture)
    {
        if (mapIntro != null)
        {
            mapIntro.Text = string.Empty;          
           

            mapIntro.Text = introText;
           
        }
        

        if (mapName != null)
        {
            mapName.Text = string.Empty;
        }

        // A picture name of "0" is treated like no picture, leaving the current sprite in place.
        if (loadingMap != null && !string.IsNullOrEmpty(relationPicture)&&relationPicture!="0")
        {
            loadingMap.SetSprite(relationPicture, false);
        }    
    }


    public void SetLoadingText(string maptext,string introText, string introText2)
    {
        if (mapIntro != null)
        {
            mapIntro.Text = string.Empty;
            // The two intro parts are joined with no separator.
            mapIntro.Text = introText + introText2;    
        }



        if (mapName != null)
        {
            mapName.Text = string.Empty;
            mapName.Text = maptext;
        }
    }

   void OnFinish(TweenAlpha scale = null)
 {
   
 }

    public GameObject LoadingGame
    {
        get
        {
            if (loadingGame != null)
            {
                return loadingGame;
            }
            Debug.LogError("the loading game object is null");
            return null;
        }
    }
}
