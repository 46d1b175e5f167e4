/*
 * Drives the role selection panel for the avatar that LoginScene reports as current. Open calls
 * RefreshAllAvatar, which fills the job name, level and description labels. It also shows the one
 * of four job objects that matches the avatar's job id. The enter button joins directly when the
 * avatar has a player id, also resetting mail state; otherwise it opens NickNameMediator so a name
 * is chosen first. The return button goes back to the account scene and sets the Login game state.
 */
using UnityEngine;

[XLua.Hotfix]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class SelectRoleMediator : BaseMediator
{
    private CButton loginButton_;
    private CButton returnButton_;

    
    private GameObject zhanshiobj;
    private GameObject cikeobj;
    private GameObject fashiobj;
    private GameObject zhaohuanshiobj;


    private CLabel jobLabel_2_;
    private CLabel jobLabel_3_;
    private CLabel jobInfo_;

    public SelectRoleMediator()
    {
    }

    protected override void AddEvent()
    {
        loginButton_ = panel.GetElementBase("(Button)jinruyouxi") as CButton;
        returnButton_ = panel.GetElementBase("(Button)fanhui") as CButton;

        returnButton_.SetClickDelegate(OnReturnButtonClick);

        jobLabel_2_ = panel.GetElementBase("(Label)zhiyeming") as CLabel;
        jobLabel_3_ = panel.GetElementBase("(Label)zhiyelevel") as CLabel;
        jobInfo_ = panel.GetElementBase("(Label)jianjie") as CLabel;
        // Each job object is the parent of its logo sprite, so toggling it shows or hides that
        // whole job block.
        zhanshiobj = panel.GetElementBase("(Sprite)shengwushilogo").ElementObj.transform.parent.gameObject;
        cikeobj = panel.GetElementBase("(Sprite)cikelogo").ElementObj.transform.parent.gameObject;
        fashiobj = panel.GetElementBase("(Sprite)fashilogo").ElementObj.transform.parent.gameObject;
        zhaohuanshiobj = panel.GetElementBase("(Sprite)kuangzhanshilogo").ElementObj.transform.parent.gameObject;
        if (loginButton_ != null)
        {
            loginButton_.SetClickDelegate(OnLoginButtonClick);
        }
    }
    
    private void OnReturnButtonClick(CButton source)
    {
        SingletonObject<LoginScene>.GetInst().BackToAccountScene();
        SingletonBehaviour<ClientMain>.GetInst().SetGameState(eGameState.Login);
        
    }

    private void OnLoginButtonClick(CButton source)
    {
        LoginScene login = SingletonObject<LoginScene>.GetInst();
        LoginAvatar uiavatar = login.GetCurrentAvatar();
        if (uiavatar != null)
        {
            // A zero uiPlayerId sends the player to NickNameMediator, whose confirm calls JoinGame
            // with the entered name. A non-zero id joins with an empty name.
            if (uiavatar.GetRoleInfo().uiPlayerId != 0)
            {
                SingletonObject<LoginScene>.GetInst().JoinGame(string.Empty);
                // Sets MailMediator's mail request flag and empties MailManager's list when
                // entering the game.
                SingletonObject<MailMediator>.GetInst().RequsetMail = true;
                SingletonObject<MailManager>.GetInst().ClearMailList();
            }
            else
            {
                SingletonObject<NickNameMediator>.GetInst().Open();
            }            
        }      
    }

    public void RefreshAllAvatar()
    {
        LoginScene login = SingletonObject<LoginScene>.GetInst();
        LoginAvatar avatar = login.GetCurrentAvatar();


        uint jobId;
        // When there is no avatar, or GetJobId returns 0, every label and job object keeps its
        // current state.
        if (avatar == null || (jobId = avatar.GetJobId()) == 0)
        {
           
            return;
        }
        
        string level = string.Empty;

        if (avatar != null)
        {
            string job = avatar.GetJobName();
            uint lvl = avatar.GetLevel();
            // A level of 0 blanks the level label and replaces the job name with text 9910907.
            if (lvl != 0)
            {
                level = avatar.GetLevel().ToString();
            }
            else
            {
                level = string.Empty;
                job = CGUITextLoader.GetText(9910907);        
            }

            // All four objects are hidden and the login button shown first, so only the matched
            // job stays visible. An id outside the four cases leaves all four hidden. This switch
            // calls GetJobID, while the earlier check called GetJobId.
            cikeobj.SetActive(false);
            fashiobj.SetActive(false);
            zhanshiobj.SetActive(false);
            zhaohuanshiobj.SetActive(false);
            loginButton_.SetActive(true);
            switch (avatar.GetJobID())
            {
                case 11000001:
                    cikeobj.SetActive(true);
                    break;
                case 11000003:
                    fashiobj.SetActive(true);
                    break;
                case 11000002:
                    zhanshiobj.SetActive(true);
                    break;
                // This id also hides the login button, so the avatar cannot enter the game from
                // this panel.
                case 11000004:
                    loginButton_.SetActive(false);
                    zhaohuanshiobj.SetActive(true);
                    break;
            }

            jobLabel_2_.Text = job;
            jobLabel_3_.Text = level.ToString();

            // When GetJobInfo returns null, the description label keeps its previous text.
            job = avatar.GetJobInfo();
            if (job != null)
            {
                jobInfo_.Text = job;
            }
        }
    }

    
    public override void Open()
    {
        base.Open();

        if (!IsOpen)
        {
            return;
        }
        RefreshAllAvatar();
    }
  

    void onLoaderComplete(params object[] args)
    {
        if (null != loginButton_.EffectObj && null != loginButton_.EffectObj.EffectObj)
        {
            UIEffectRendererQueueManage rendererQueueManage = loginButton_.EffectObj.EffectObj.GetComponent<UIEffectRendererQueueManage>();
            if (null != rendererQueueManage)
            {
                // Sets the button effect's render queue one above the button sprite's draw call
                // when Forward is set, or one below otherwise, so the effect draws just after or
                // just before the sprite.
                if (rendererQueueManage.Forward)
                {
                    rendererQueueManage.RendererQueue = loginButton_.MySprite.drawCall.renderQueue + 1;
                }
                else
                {
                    rendererQueueManage.RendererQueue = loginButton_.MySprite.drawCall.renderQueue - 1;
                }
            }
        }
    }
}
