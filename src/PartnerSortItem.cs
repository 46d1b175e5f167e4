/*
 * Wraps a server partner message for sorting, copying its partner ID and level and, for a nonzero
 * ID, taking quality from the static partner config.
 */
using Protocol;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class PartnerSortItem
{
    //唯一id
    public PartnerMsgInfo info;
    public uint uiPartnerId;
    public int quality;
    public float gsvalue;

    public int startlevel;

    // partnerInfo 服务器id
    public PartnerSortItem(PartnerMsgInfo partnerInfo)
    {
        info = partnerInfo;
        uiPartnerId = info.uiPartnerId;
        startlevel = info.uiPartnerLv;
        // ID 0 skips the config lookup, which leaves quality and gsvalue at 0.
        if (partnerInfo.uiPartnerId != 0)
        {
            CPartnerLoader p = SingletonObject<CStaticDownload<CPartnerLoader>>.GetInst().GetStaticInfo(partnerInfo.uiPartnerId);
            this.quality = p.quality;
            this.gsvalue = 0;
        }
    }
}
