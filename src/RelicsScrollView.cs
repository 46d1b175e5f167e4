/*
 * Makes an NGUI scroll view behave as an endless card carousel. On every move it sorts the cached
 * card transforms by x, and when the outer card drifts more than 550 units past the view center,
 * it jumps that card to the far end if the new slot is within 0 to maxCount - 1 and reports it
 * through mCallBack so new data can be loaded. It then sets each card's z, y-rotation and panel
 * depth from its distance to the view center. The card cache fills on first use and is emptied by
 * CenterOnFirst.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class RelicsScrollView : UIScrollView
{
	private UIPanel mUiPanel;
	/// <summary>
	/// Base panel depth counted from when reassigning card depths; set by the mediator.
	/// </summary>
	public int mDepth = 1;
	//判断总共数量
	public int maxCount = int.MaxValue;
	//移动中心位置时所改变值时所得回调
	public RelicsScrollCallBack mCallBack;

	private List<Transform> tfList = new List<Transform>();

	public delegate void RelicsScrollCallBack(Transform mTrans);

	public override void MoveRelative(Vector3 relative)
	{
		base.MoveRelative(relative);
		// The cards keep their 165-unit spacing, which the index math on x relies on: the
		// card just added is always the last one, so the 82-unit shift below is never applied.
		if (tfList.Count == 0)
		{
			Transform tfBg = mTrans.FindChild("(DynamicComponent)relics");
			for (int i = 0, max = tfBg.childCount; i < max; i++)
			{
				tfList.Add(tfBg.GetChild(i));
				if (i != 0 && i != (tfList.Count - 1))
				{
					//上下位置调整
					tfBg.GetChild(i).localPosition = new Vector3(tfBg.GetChild(i).localPosition.x - 82f,
						tfBg.GetChild(i).localPosition.y, tfBg.GetChild(i).localPosition.z);
				}
			}
		}
		tfList.Sort((Transform a, Transform b) => { return a.localPosition.x.CompareTo(b.localPosition.x); });

		//获得当前位置距离中心的距离
		float tmpDistance = float.MaxValue;
		float tempDistance = 0;
		int tempTag = 0;
		// Dragging left checks the leftmost card, dragging right the rightmost; a zero x move
		// recycles nothing.
		if (relative.x < 0)
		{
			tempDistance = tfList[0].localPosition.x + mTrans.localPosition.x;
			// Slot the card would take at the right end: a last card at x 990 gives (990 + 165) /
			// 165 = 7, allowed only when 7 < maxCount.
			tempTag = (int)((tfList[tfList.Count - 1].localPosition.x + 165f) / 165f);
			if (tempDistance < -550 && tempTag < maxCount)
			{
				//先获取外围其中一个物体如果划过不在显示范围了，就将位置移动到最右边
				tfList[0].localPosition = new Vector3(tfList[tfList.Count - 1].localPosition.x + 165f,
				 tfList[0].localPosition.y, tfList[tfList.Count - 1].localPosition.z + 300f);
				if (mCallBack != null)
				{
					mCallBack(tfList[0]);
				}
				tfList.Sort((Transform a, Transform b) => { return a.localPosition.x.CompareTo(b.localPosition.x); });
			}
		}
		else if (relative.x > 0)
		{
			tempDistance = tfList[tfList.Count - 1].localPosition.x + mTrans.localPosition.x;
			// Slot to the left: a first card at x 165 gives 0 and may move; one at x 0 gives -1
			// and is blocked.
			tempTag = (int)((tfList[0].localPosition.x - 165f) / 165f);
			if (tempDistance > 550 && tempTag >= 0)
			{
				//先获取外围其中一个物体如果划过不在显示范围了，就将位置移动到最左边
				tfList[tfList.Count - 1].localPosition = new Vector3(tfList[0].localPosition.x - 165f,
				tfList[tfList.Count - 1].localPosition.y, tfList[0].localPosition.z + 300f);
				if (mCallBack != null)
				{
					mCallBack(tfList[tfList.Count - 1]);
				}
				tfList.Sort((Transform a, Transform b) => { return a.localPosition.x.CompareTo(b.localPosition.x); });
			}
		}

		//深度更改，运动时，靠近中心位置的一直上升
		for (int i = 0, max = tfList.Count, depth = mDepth; i < max; i++)
		{
			mUiPanel = tfList[i].GetComponent<UIPanel>();
			if (mUiPanel == null)
			{
				continue;
			}
			//tempDistance世界坐标
			tempDistance = Mathf.Abs(tfList[i].localPosition.x + mTrans.localPosition.x);
			//进行角度和深度的变化
			tfList[i].localPosition = new Vector3(tfList[i].localPosition.x, tfList[i].localPosition.y, tempDistance / 165f * 300);
			//角度的变化，最大30度
			float w = Mathf.Clamp(30f * (tempDistance / 165f), 0, 30);
			tfList[i].localRotation = Quaternion.Euler(new Vector3(0, w, 0));

			//如果距离中心更近一些depth++.  否则--
			if (tempDistance < tmpDistance)
			{
				mUiPanel.depth = ++depth;
				tmpDistance = tempDistance;
			}
			else
			{
				mUiPanel.depth = --depth;
				tmpDistance = tempDistance;
			}
		}
	}

	//拖动是用的伴生的方法
	public override void AdjustSpring(Vector3 relative)
	{
		if (tfList.Count == 0)
		{
			Transform tfBg = mTrans.FindChild("(DynamicComponent)relics");
			for (int i = 0, max = tfBg.childCount; i < max; i++)
			{
				tfList.Add(tfBg.GetChild(i));
				if (i != 0 && i != (tfList.Count - 1))
				{
					//上下位置调整
					tfBg.GetChild(i).localPosition = new Vector3(tfBg.GetChild(i).localPosition.x - 82f,
						tfBg.GetChild(i).localPosition.y, tfBg.GetChild(i).localPosition.z);
				}
			}
		}
		tfList.Sort((Transform a, Transform b) => { return a.localPosition.x.CompareTo(b.localPosition.x); });

		//获得当前位置距离中心的距离
		float tmpDistance = float.MaxValue;
		float tempDistance = 0;
		int tempTag = 0;
		if (relative.x < 0)
		{
			tempDistance = tfList[0].localPosition.x + mTrans.localPosition.x;
			tempTag = (int)((tfList[tfList.Count - 1].localPosition.x + 165f) / 165f);
			if (tempDistance < -550 && tempTag < maxCount)
			{
				//先获取外围其中一个物体如果划过不在显示范围了，就将位置移动到最右边
				tfList[0].localPosition = new Vector3(tfList[tfList.Count - 1].localPosition.x + 165f,
				 tfList[0].localPosition.y, tfList[tfList.Count - 1].localPosition.z + 300f);
				if (mCallBack != null)
				{
					mCallBack(tfList[0]);
				}
				tfList.Sort((Transform a, Transform b) => { return a.localPosition.x.CompareTo(b.localPosition.x); });
			}
		}
		else if (relative.x > 0)
		{
			tempDistance = tfList[tfList.Count - 1].localPosition.x + mTrans.localPosition.x;
			tempTag = (int)((tfList[0].localPosition.x - 165f) / 165f);
			if (tempDistance > 550 && tempTag >= 0)
			{
				//先获取外围其中一个物体如果划过不在显示范围了，就将位置移动到最左边
				tfList[tfList.Count - 1].localPosition = new Vector3(tfList[0].localPosition.x - 165f,
				tfList[tfList.Count - 1].localPosition.y, tfList[0].localPosition.z + 300f);
				if (mCallBack != null)
				{
					mCallBack(tfList[tfList.Count - 1]);
				}
				tfList.Sort((Transform a, Transform b) => { return a.localPosition.x.CompareTo(b.localPosition.x); });
			}
		}

		//深度更改，运动时，靠近中心位置的一直上升
		for (int i = 0, max = tfList.Count, depth = mDepth; i < max; i++)
		{
			mUiPanel = tfList[i].GetComponent<UIPanel>();
			if (mUiPanel == null)
			{
				continue;
			}
			//tempDistance世界坐标
			tempDistance = Mathf.Abs(tfList[i].localPosition.x + mTrans.localPosition.x);
			//进行角度和深度的变化
			tfList[i].localPosition = new Vector3(tfList[i].localPosition.x, tfList[i].localPosition.y, tempDistance / 165f * 300);
			//角度的变化，最大30度
			float w = Mathf.Clamp(30f * (tempDistance / 165f), 0, 30);
			tfList[i].localRotation = Quaternion.Euler(new Vector3(0, w, 0));

			//如果距离中心更近一些depth++.  否则--
			if (tempDistance < tmpDistance)
			{
				mUiPanel.depth = ++depth;
				tmpDistance = tempDistance;
			}
			else
			{
				mUiPanel.depth = --depth;
				tmpDistance = tempDistance;
			}
		}
	}

	//获得传入物体是否是中心物体 bool
	public bool isCenter(Transform mTf)
	{
		// False when either transform is null, including when there are no cards.
		Transform mTfCenter = GetCenter();
		if (mTf == null || mTfCenter == null)
		{
			return false;
		}
		return mTf == mTfCenter;
	}

	//获得中心物体
	public Transform GetCenter()
	{
		// Fills the cache without the position shift the move methods have.
		if (tfList.Count == 0)
		{
			Transform tfBg = mTrans.FindChild("(DynamicComponent)relics");
			for (int i = 0, max = tfBg.childCount; i < max; i++)
			{
				tfList.Add(tfBg.GetChild(i));
			}
		}
		tfList.Sort((Transform a, Transform b) => { return a.localPosition.x.CompareTo(b.localPosition.x); });

		//获得当前位置距离中心的距离
		float tmpDistance = float.MaxValue;
		float tempDistance = 0;
		Transform tf = null;
		// The list is sorted by x, so distances to the center fall and then rise; the scan stops
		// at the first rise. On a tie the left card wins, and null comes back when there are no
		// cards.
		for (int i = 0, max = tfList.Count; i < max; i++)
		{
			tempDistance = Mathf.Abs(tfList[i].localPosition.x + mTrans.localPosition.x);
			if (tempDistance < tmpDistance)
			{
				tmpDistance = tempDistance;
				tf = tfList[i];
			}
			else
			{
				break;
			}
		}
		return tf;
	}

	/// <summary>
	/// 瞬间移动到初次切换中心点
	/// </summary>
	public void CenterOnFirst(Vector3 relative)
	{
		// Emptied so the next move re-reads the children, which the mediator rebuilds on each
		// open.
		tfList.Clear();//排序的list清空
		// Subtracting the current position makes the panel land at the absolute offset passed in,
		// e.g. -495 for center 3. base.MoveRelative bypasses this class's recycling.
		base.MoveRelative(relative - base.transform.localPosition);//直接移动到中心
	}
}
