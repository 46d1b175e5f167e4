/// <summary>
/// Daily target entry: a CEverydayTargetLoader plus a type byte, a ushort parameter and a byte
/// flag.
/// </summary>
public struct stTargetInfo
{
    public CEverydayTargetLoader baseTarget;
    public byte uiType;      //所属类别
    public ushort uiParam;    //参数
    public byte uiFlag;// 状态标志：-1=未领取,0成长；1=按钮显示已经领取
}
