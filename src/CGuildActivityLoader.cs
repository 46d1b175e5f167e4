/*
 * Wraps one guild activity row. Name, icon, time, description and two button keys are strings from
 * columns 1, 2, 3, 5, 7 and 8. The required level comes from column 4, and the reward IDs from
 * column 6, split on '~'. Each property passes its backing field by reference to a base parse
 * helper.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class CGuildActivityLoader : CBaseLoader
	{

		private uint activityNeedLevel;

		private string activityName = string.Empty;

		private string activityIcon = string.Empty;
		private string activityTime = string.Empty;
		public string ActivityName
		{
			get
			{
				return this.GetString(ref this.activityName, this.list[1]);
			}
		}

		public string ActivityIcon
		{
			get
			{
				return this.GetString(ref this.activityIcon, this.list[2]);
			}
		}

		public string ActivityTime
		{
			get
			{
				return this.GetString(ref this.activityTime, this.list[3]);
			}
		}

		public uint ActivityNeedLevel
		{
			get
			{
				return this.GetUInt32(ref this.activityNeedLevel, this.list[4]);
			}
		}

		private string activityDes = string.Empty;
		public string ActivityDes
		{
			get
			{
				return this.GetString(ref this.activityDes, this.list[5]);
			}
		}

		private List<uint> rewards = new List<uint>();
		public List<uint> Rewards
		{
			get
			{
				// A column such as "1001~1002" goes to the base helper together with the rewards
				// list and '~' as separator, and the helper's result is returned.
				return base.TransStrToUintList(this.rewards, this.list[6], new char[]
				{
					'~'
				});
			}
		}

		private string activityButtonKey = string.Empty;

		private string activityButtonFinishKey = string.Empty;

		public string ActivityButtonKey
		{
			get
			{
				return this.GetString(ref this.activityButtonKey, this.list[7]);
			}
		}
		public string ActivityButtonFinishKey
		{
			get
			{
				return this.GetString(ref this.activityButtonFinishKey, this.list[8]);
			}
		}
	}
