/*
 * Reads the experience value from column 1 of a level row. GetNeedExp fetches the row keyed by the
 * player's current home avatar level.
 */
using XLua;
[Hotfix]
[LuaCallCSharp]
public class CLevelUpLoader : CBaseLoader
	{
		private uint m_exp;
		
		public uint GetExp()
		{
			return this.GetUInt32(ref this.m_exp, this.list[1]);
		}
		//获取下一级升级需要经验
		public static uint GetNeedExp()
		{
			CPlayer inst = SingletonObject<CPlayer>.GetInst();
			stHomeAvatarInfo homeAvatarInfo = inst.GetHomeAvatarInfo();
			CLevelUpLoader staticInfo = SingletonObject<CStaticDownload<CLevelUpLoader>>.GetInst().GetStaticInfo(homeAvatarInfo.uiPlayerLevel);
			if (staticInfo == null)

			{

				// A level with no row yields 0 rather than failing.
				return 0u;

			}
			return staticInfo.GetExp();

		}

	}
