/*
 * Four AOI change kinds numbered 1 to 4; 3 equals 1|2, so compare by equality, not bit masks.
 */
namespace Protocol
{
	public enum EnumAOIType
	{
		EnumAOIType_Add = 0x0001,//对象进入AOI
		EnumAOIType_Remove = 0x0002,//对象离开AOI
		EnumAOIType_Move = 0x0003,//对象在AOI内，位置修改
		EnumAOIType_Update = 0x0004,//对象在AOI内，信息发生修改


	}
}
