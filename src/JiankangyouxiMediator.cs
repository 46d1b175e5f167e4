/*
 * Runs the startup update panel. The constructor loads the panel prefab. AddEvent binds the labels
 * and buttons, then hides both the download prompt group and the progress group. Open asks
 * ClientMain to check for updates. ShowUpdate, GetNoticeComplete and NewPack bring up the prompt,
 * and FirstOpen and UpdateResource report progress as current/total pairs. Clicking update hides
 * the prompt and starts the download through ClientMain, unless NewPack has set newPack; quit goes
 * straight to ClientMain.QuitGame.
 */
using System;
using UnityEngine;

[XLua.Hotfix]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class JiankangyouxiMediator : BaseMediator
{
 
    private CUITexture m_bgSpr;
    private GameObject loadingGame;
 
  
    private CButton btn_quit;
    private CButton btn_update;
    private GameObject updateobj;
    private GameObject updateprocessobj;

    private CLabel processTitle;
    private CLabel processPercent;
    private CLabel processCount;
    private CLabel processPack;
    private CLabel updatePack;
    private CLabel newstuff;
    private CProgressBar processBar;

    /// <summary>
    /// Set only by NewPack. Nothing here resets it, so once it is true every later update click is
    /// ignored.
    /// </summary>
    private bool newPack=false; 

   


    public JiankangyouxiMediator()
    {
        // The prefab is loaded once per mediator instance. A missing prefab is only logged, and
        // LoadingGame logs again each time it is read.
        loadingGame = Resources.Load("Begin/panel_ui_jiankangyouxi") as GameObject;
        PanelName = "panel_ui_jiankangyouxi";
        if (loadingGame == null)
        {
            Debug.LogError("can't find the game object");
        }
    }

    protected override void AddEvent()
    {
        m_bgSpr = panel.GetElementBase("(Texture)loading_background") as CUITexture;
        btn_update = panel.GetElementBase("(Button)update") as CButton;
        btn_update.SetClickDelegate(UpdateOnClick);
        btn_quit = panel.GetElementBase("(Button)quit") as CButton;
        btn_quit.SetClickDelegate(QuitOnClick);
        
        processTitle = panel.GetElementBase("(Label)map_name")as CLabel;
        processPercent = panel.GetElementBase("(Label)map_introduce2") as CLabel;
        processCount = panel.GetElementBase("(Label)map_introduce") as CLabel;
        processPack = panel.GetElementBase("(Label)map_introduce3") as CLabel;
        updatePack = panel.GetElementBase("(Label)pack") as CLabel;
        newstuff = panel.GetElementBase("(Label)newstuff") as CLabel;
        processBar = panel.GetElementBase("(ProgressBar)process") as CProgressBar;
        // Each group is reached through the parent of one of its elements, so toggling that parent
        // shows or hides the whole button row or the whole progress block.
        updateobj=btn_update.ElementObj.transform.parent.gameObject;
        updateprocessobj=processTitle.ElementObj.transform.parent.gameObject;
        updateobj.SetActive(false);
        updateprocessobj.SetActive(false);;
      

        BackgroundAnchor m_anchorBK = m_bgSpr.ElementObj.AddComponent<BackgroundAnchor>();
        m_anchorBK.anchor = BackgroundAnchor.BKAnchor.Anchor_x_y;
    }


    public override void Open()
    {
        base.Open();
        //检查更新
        SingletonBehaviour<ClientMain>.GetInst().CheckUpdate();

    }


  
    private void UpdateOnClick(CButton source)
    {
      
        if(newPack) {
            return; 
        }
        updateobj.SetActive(false);
        SingletonBehaviour<ClientMain>.GetInst().BeginDownload();
    }
    private void QuitOnClick(CButton source)
    {
        SingletonBehaviour<ClientMain>.GetInst().QuitGame();
       
    }

    public override void Update()
    {
        base.Update();
        
    }

    public override void Close(CButton source = null)
    {
        
        base.Close(source);
    }
    
    public  void FirstOpen(int current, int total)
    {
       // Reaching or passing the total hides the progress block. When total is 0 and current is 0
       // or more, this check also returns before the division below.
       if (current >= total)
        {
            updateprocessobj.SetActive(false);
            return;
        }
       if (!updateprocessobj.activeSelf)
        {
            updateprocessobj.SetActive(true);
        }
        // For example, current 3 and total 8 give 300/8 = 37.5, cast to 37, so the labels read
        // "37%" and "3/8" and the bar is set to 0.375.
        processTitle.ElementObj.transform.GetComponent<UILocalize>().key = "tips21";
        processTitle.ElementObj.transform.GetComponent<UILocalize>().Localize();
        processPercent.Text = ((int)((current * 100.0f / total))).ToString() + "%";
        processCount.Text = current + "/" + total;
        processBar.SetValue(current / (float)total);
        // Unlike UpdateResource, this hides the pack size label during this phase; ShowUpdate and
        // GetNoticeComplete turn it back on.
        processPack.SetActive(false);
    }

    //更新
    public void UpdateResource(int current, int total)
    {
       
        if (current >= total)
        {
           updateprocessobj.SetActive(false);
            return;
        }
      
        if (!updateprocessobj.activeSelf)
        {
            updateprocessobj.SetActive(true);
        }
        // Same steps as FirstOpen, except for the title localization key and leaving processPack
        // as it is.
        processTitle.ElementObj.transform.GetComponent<UILocalize>().key = "zhengzaigengxinqingshaohou";
        processTitle.ElementObj.transform.GetComponent<UILocalize>().Localize();
        processPercent.Text = ((int)((current * 100.0f) / total)).ToString() + "%";
        processCount.Text = current + "/" + total;
        processBar.SetValue(current / (float)total);
    }


    //打开资源下载界面
    public void ShowUpdate()
    {
        if(!updateobj.activeSelf)
        {
            updateobj.SetActive(true);
        }
        // Uses the label's current text as a format string and fills its placeholder with the size
        // in megabytes, which is NeedDownloadByte divided by 1024*1024.
        updatePack.Text = string.Format(updatePack.Text, SingletonObject<CAssetPackManager>.GetInst().NeedDownloadByte / (1024 * 1024) + "MB");
        processPack.SetActive(true);
        processPack.Text = SingletonObject<CAssetPackManager>.GetInst().NeedDownloadByte / (1024 * 1024) + "MB";        
    }

    public void GetNoticeComplete(String content)
    {
        if (!updateobj.activeSelf)
        {
            updateobj.SetActive(true);
        }
     
        // Unlike ShowUpdate, this rebuilds the prompt from text id 9999327 followed by the size,
        // and puts the notice content into newstuff.
        updatePack.Text =CGUITextLoader.GetText(9999327)+ SingletonObject<CAssetPackManager>.GetInst().NeedDownloadByte / (1024 * 1024) + "MB";
        processPack.SetActive(true);
        processPack.Text = SingletonObject<CAssetPackManager>.GetInst().NeedDownloadByte / (1024 * 1024) + "MB";
        newstuff.Text = content;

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

    public void NewPack()
    {
        if (!updateobj.activeSelf)
        {
            updateobj.SetActive(true);
        }
        
        newPack = true;
        // Overwrites the prompt with a fixed message. Because newPack now blocks the update click,
        // quit is the only button that acts.
        updatePack.Text = "遊戲版本過低，請前往APP商店下載新的遊戲包";
    }
}
