/*
 * Builds one row of the arena battle report list. The constructor adds a row to the report
 * mediator's dynamic list, finds the description and time labels, and fills them through
 * SetItemInfo. The description joins text-table entries, player names and bracketed hex colour
 * tags, worded from the logged-in player's side as defender or challenger. The time label comes
 * from the record's Unix timestamp. GetNpcName supplies a generated opponent name, and the
 * position accessors expose the row's transform for layout.
 */
using UnityEngine;
using Protocol;
using XLua;

using Object = System.Object;


[Hotfix]
[LuaCallCSharp(GenFlag.No)]
/// <summary>
/// 战报界面
/// </summary>
public class ArenaBattleFieldComponent
{
    private CPanel panel;
    CLabel m_labBattleFieldDesc;
    CLabel m_labTime;

    /// <summary>
    /// Indexed by GetNpcName with a value from 0 to 3, so it must keep at least four entries.
    /// </summary>
    private uint[] jobArr = { 11000001, 11000002, 11000003, 11000002 };
    private string m_successSpriteName = "flag_win";
    private string m_failedSpriteName = "flag_fail";
    private string m_rankupSpriteName = "arrow_up";
    private string m_rankdownSpriteName = "arrow_down";
    private Color m_win_effect_color = new Color((float)181 / (float)255, (float)221 / (float)255, (float)102 / (float)255, 1.0f);
    private Color m_win_gradbottom = new Color((float)60 / (float)255, (float)130 / (float)255, (float)5 / (float)255, 1.0f);
    private Color m_win_gradtop = new Color((float)80 / (float)255, (float)169 / (float)255, (float)8 / (float)255, 1.0f);
    private Color m_fail_effect_color = new Color((float)127 / (float)255, (float)42 / (float)255, (float)36 / (float)255, 1.0f);
    private Color m_fail_gradbottom = new Color((float)138 / (float)255, (float)32 / (float)255, (float)17 / (float)255, 1.0f);
    private Color m_fail_gradtop = new Color((float)253 / (float)255, (float)108 / (float)255, (float)110 / (float)255, 1.0f);
    public ArenaBattleFieldComponent(ArenaReportMediator arena, CArenaLogInfo info)
    {
        panel = arena.cDynamicBattleFieldComponent.AddItem("component_arenabattlefield", true);
        m_labBattleFieldDesc = panel.GetElementBase("(Label)des") as CLabel;
        m_labTime = panel.GetElementBase("(Label)time") as CLabel;
        SetItemInfo(info);
    }

    /// <summary>
    /// Picks a job id by the rank's last decimal digit modulo 4: rank 27 gives digit 7 and index 3.
    /// Ranks 1 to 10 get a rank name from the name loader, and other ranks a rank-based generated
    /// name.
    /// </summary>
    public string GetNpcName(int rank)
    {
        string last_bit = rank.ToString().Substring(rank.ToString().Length - 1, 1);

        int index = int.Parse(last_bit);
        int Jobint = index % 4;

        string npcName;
        uint npcjob = jobArr[Jobint];
        if (rank >= 1 && rank <= 10)
        {
            npcName = CNameLoader.GetNpcRankName(rank, npcjob);
        }
        else
        {
            npcName = CNameLoader.GetNpcNameByRank(rank, npcjob);
        }
        return npcName;
    }

    /// <summary>
    /// 接收服务器数据设置信息
    /// </summary>
    public void SetItemInfo(Protocol.CArenaLogInfo info)
    {
        // Without a logged-in avatar the row is left untouched, including the time label.
        ulong avatarid = 0;
        if (SingletonObject<LoginScene>.GetInst().GetCurrentLoginAvatar() != null)
        {
            avatarid = SingletonObject<LoginScene>.GetInst().GetCurrentLoginAvatar().uiPlayerId;
        }
        else
        {
            return;
        }

        // Player as defender: when challengeRst is 1 and the defender's number is below the
        // challenger's, the challenger's number is shown between two texts. Otherwise a fixed text
        // follows the challenger's name.
        if (avatarid == info.bechallengerid)//自己的战报
        {
            if (info.challengeRst == 1)//胜利者
            {
                long rankChange = (long)info.bechallengernum - (long)info.challengernum;
                if (rankChange < 0)
                {
                    long value = (long)info.bechallengernum - (long)info.challengernum;
                    int realvalue = Mathf.Abs((int)value);

					m_labBattleFieldDesc.Text = "[0000FF]" + Common.SetPlayerName(info.challengername) + CGUITextLoader.GetText(9999037) + "[FF0000]"
						+ info.challengernum.ToString() + CGUITextLoader.GetText(9999038);

                }
                else
                {
					m_labBattleFieldDesc.Text = "[0000FF]" + Common.SetPlayerName(info.challengername) + "[FFFFFF]" + CGUITextLoader.GetText(9999039);
                }
            }
            else
            {
				m_labBattleFieldDesc.Text = "[0000FF]" + Common.SetPlayerName(info.challengername) + "[FFFFFF]" + CGUITextLoader.GetText(9999040);
            }
        }
        else if (avatarid == info.challengerid)
        {
            // For defender id 1000 the name comes from GetNpcName and is written back into info,
            // so the caller's record is changed.
            if (info.bechallengerid == 1000)
            {
                info.bechallengername = GetNpcName((int)info.bechallengernum);
            }
            if (info.challengeRst == 1)//胜利者
            {
                long rankChange = (long)info.bechallengernum - (long)info.challengernum;
                if (rankChange < 0)
                {
                    long value = (long)info.bechallengernum - (long)info.challengernum;
                    int realvalue = Mathf.Abs((int)value);

					m_labBattleFieldDesc.Text = CGUITextLoader.GetText(9999041) + "[0000FF]" + Common.SetPlayerName(info.bechallengername) + "[FFFFFF]"
						+ CGUITextLoader.GetText(9999044) + "[00FF00]" + info.bechallengernum.ToString() + CGUITextLoader.GetText(9999038);
                }
                else
                {
					m_labBattleFieldDesc.Text = CGUITextLoader.GetText(9999041) + "[0000FF]" + Common.SetPlayerName(info.bechallengername) + "[FFFFFF]"
						+ CGUITextLoader.GetText(9999042) + CGUITextLoader.GetText(9999043);
                }
            }
            else
            {
				m_labBattleFieldDesc.Text = CGUITextLoader.GetText(9999041) + "[0000FF]" + Common.SetPlayerName(info.bechallengername) + "[FFFFFF]"
					+ CGUITextLoader.GetText(9999045);
			}
        }
        //时间戳转化显示时间
        CalcDateTime((long)info.uiTime);
    }



	/// <summary>
	/// Treats unixtime as seconds since the Unix epoch. The DateTime built here has unspecified
	/// kind, which ToLocalTime treats as UTC, so the device's local time is shown as
	/// [year/MM/DD/HH:mm] in the time label.
	/// </summary>
	void CalcDateTime(long unixtime)
	{

		System.DateTime epoch = new System.DateTime(1970,1,1,0,0,0);
		System.DateTime dt = epoch.AddSeconds(unixtime);
		dt = dt.ToLocalTime();
		string m_strTime = "" ;
		m_strTime = "[" + dt.Year.ToString() + "/" + AddZero(dt.Month)  +"/"  + AddZero(dt.Day) +"/" + AddZero(dt.Hour) +":" + AddZero(dt.Minute)+"]";

		m_labTime.Text = "[FF0000]" + m_strTime;

	}

	/// <summary>
	/// Pads to two digits: 7 becomes 07, while 12 and anything larger stay unchanged.
	/// </summary>
	string AddZero(int date)
	{
		string strDate;
		if (date < 10) {
			strDate = "0" + date.ToString ();
		} else {
			strDate = date.ToString ();
		}
		return strDate;
	}

    /// <summary>
    /// Returns the origin when no row exists; GetTransform has no such check.
    /// </summary>
    public Vector3 GetPosition()
    {
        if (panel == null)
        {
            return Vector3.zero;
        }
        return panel.ElementObj.transform.localPosition;
    }

    public Transform GetTransform()
    {
        return panel.ElementObj.transform;
    }

}
