using UnityEngine;
using XLua;

/// <summary>
/// A partner on a display stage: its model (CPartnerLoader.modelRes) with the animator beside it
/// ("x_model" loads "x_ctrl").
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class PartnerLoading : StageLoading
{
    public PartnerLoading(bool bLoop, bool bLimit = true) : base(bLoop, bLimit)
    {
        StageType = eObjectType.Partner;
    }

    public GameObject AvatarObj
    {
        get { return StageModel; }
    }

    public void CreatPartner(uint partnerID)
    {
        Init(partnerID);
        CPartnerLoader loader = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(partnerID);
        if (loader == null)
        {
            MyLog.LogError("PartnerLoading: no partner " + partnerID);
            return;
        }
        LoadModel(loader.modelRes, loader.name, loader.modelRes.Replace("_model", "_ctrl"));
    }

    /// <summary>
    /// The partner of a card: same as CreatPartner.
    /// </summary>
    public void InitPartner(uint partnerID)
    {
        CreatPartner(partnerID);
    }

    /// <summary>
    /// The partner standing on the background stage.
    /// </summary>
    public void CreatePartnerWithBG(uint partnerID)
    {
        CreateStage(null);
        CreatPartner(partnerID);
    }
}
