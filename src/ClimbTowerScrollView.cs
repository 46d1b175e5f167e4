/*
 * Reuses a fixed set of ClimbTowerRankComponent rows to display a longer TowerInfo rank list while
 * the view is dragged. Each MoveRelative sorts the rows top to bottom by y and collects the rows
 * that have moved past half of an 11-row window. It then moves those rows to the opposite end and
 * fills them with the neighbouring data items. When a downward drag ends on a page boundary, the
 * next page of server or friend ranks is requested from the manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Protocol;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class ClimbTowerScrollView : UIScrollView
{
	public UnityEngine.Transform DynamicComponent;
	private int dataCount;
	public delegate void MovePanelCallBack();
	public ClimbTowerScrollView.MovePanelCallBack mMovePanelCallBack;
	/// <summary>
	/// MoveRelative sets this to the latest drag direction, and OnDragFinish reads it, setting it
	/// to None after it requests a page.
	/// </summary>
	private ClimbTowerScrollView.eDragArrow edragArrow = ClimbTowerScrollView.eDragArrow.Down;
	/// <summary>
	/// Each row is 32 units high, and ranks are requested in pages of 30 rows.
	/// </summary>
	private int mItemHeight = 32;
	private int mPageCount = 30;
	private float positionY;
	private float localY;
	private float offsetY;
	private List<ClimbTowerRankComponent> m_rmeChildList;
	private List<ClimbTowerRankComponent> m_rmeMoveList = new List < ClimbTowerRankComponent >();
	private List<TowerInfo> m_strdDataList;
	private List<TowerInfo> dataList;
	private List<ClimbTowerRankComponent> childList;
	private List<ClimbTowerRankComponent> moveList = new List < ClimbTowerRankComponent >();
	private ClimbTowerMediator climbMediator;

	private enum eDragArrow
	{
		None = 0,
		Up = 1,
		Down = 2
	}

	public void Init(List<ClimbTowerRankComponent> component, List<TowerInfo> rank)
	{
		this.dataCount = rank.Count;
		this.childList = component;
		this.m_rmeChildList = component;
		this.m_strdDataList = rank;
		this.dataList = rank;
		Vector4 finalClippingRegion = new Vector4(211f, -52f, 490f, 390.0f);
		this.climbMediator = SingletonObject<ClimbTowerMediator>.GetInst();
		// This is half the height of 11 rows, 176 units. A row whose combined position goes beyond
		// this distance above or below the origin gets moved.
		this.offsetY = (float)(11 * this.mItemHeight) / 2f;
		this.onDragFinished = new UIScrollView.OnDragFinished(this.OnDragFinish);
	}

	public void UpdateCache(List<TowerInfo> rank)
	{
		this.dataList = rank;
		this.dataCount = rank.Count;
		this.childList.Sort(delegate(ClimbTowerRankComponent a, ClimbTowerRankComponent b)
		{
			return b.GetPosition().y.CompareTo(a.GetPosition().y);
		});
		// This calls the base implementation directly, so the row reuse in the override below does
		// not run here.
		base.MoveRelative(Vector3.zero);
	}

	private void OnDragFinish()
	{
		switch (this.edragArrow)
		{
		case ClimbTowerScrollView.eDragArrow.Down:
		{
			this.childList.Sort(delegate(ClimbTowerRankComponent a, ClimbTowerRankComponent b)
			{
				return b.GetPosition().y.CompareTo(a.GetPosition().y);
			});
			float num = this.childList[this.childList.Count - 1].GetPosition().y;
			num = Mathf.Abs(num);
			// This is the bottom row's index in the data. For example, a y of -928 gives row 29,
			// and (29+1) % 30 == 0 requests ranks from 30*m_pageIndex+1 to 30*(m_pageIndex+1).
			int num2 = (int)num / this.mItemHeight;
			if ((num2 + 1) % this.mPageCount == 0)
			{
				// Setting None stops later drag-finishes from requesting the same page again until
				// another move sets the direction.
				this.edragArrow = ClimbTowerScrollView.eDragArrow.None;
				ushort pos = 0;
				ushort num3 = 0;
				if (this.climbMediator.rankType == ClimbTowerMediator.eRankType.Server)
				{
					pos = (ushort)(this.mPageCount * this.climbMediator.m_pageIndex + 1);
					num3 = (ushort)(this.mPageCount * (this.climbMediator.m_pageIndex + 1));
					SingletonObject<ClimbTowerManager>.GetInst().OnC2GQueryTowerRank(pos, num3, false);
				}
				else if (this.climbMediator.rankType == ClimbTowerMediator.eRankType.Friend)
				{
					pos = (ushort)(this.mPageCount * this.climbMediator.m_pageIndex + 1);
					num3 = (ushort)(this.mPageCount * (this.climbMediator.m_pageIndex + 1));
					SingletonObject<ClimbTowerManager>.GetInst().OnC2GQueryFriendTowerRank(pos, num3, false);
				}
			}
			break;
		}
		case ClimbTowerScrollView.eDragArrow.Up:
			break;
		default:
			return;
		}
	}

	public override void MoveRelative(UnityEngine.Vector3 relative)
	{
		relative.y = Mathf.Clamp(-50f, relative.y, 50f);
		base.MoveRelative(relative);
		this.childList.Sort(delegate(ClimbTowerRankComponent a, ClimbTowerRankComponent b)
		{
			return b.GetPosition().y.CompareTo(a.GetPosition().y);
		});
		this.moveList.Clear();
		if (relative.y > 0f)
		{
			this.edragArrow = ClimbTowerScrollView.eDragArrow.Down;
			if (this.childList.Count == 0)
			{
				return;
			}
			UnityEngine.Transform transform = this.childList[this.childList.Count - 1].GetTransform();
			this.positionY = transform.localPosition.y;
			this.positionY = Mathf.Abs(this.positionY);
			// Rows sit at multiples of -mItemHeight, so the bottom row's depth gives the data
			// index it shows. For example, y -64 is item 2.
			int num = (int)(this.positionY / (float)this.mItemHeight);
			if (num < this.dataCount - 1)
			{
				for (int i = 0, count = this.childList.Count; i < count; i++)
				{
					transform = this.childList[i].GetTransform();
					this.localY = transform.localPosition.y + base.transform.localPosition.y + this.DynamicComponent.localPosition.y;
					// The rows are sorted top first, so the scan stops at the first row that is
					// still inside the upper bound.
					if (this.localY >= this.offsetY)
					{
						this.moveList.Add(this.childList[i]);
					}
					else
					{
						break;
					}
				}
			}
			for (int i = 0; i < this.moveList.Count; i++)
			{
				if (num >= this.dataCount - 1)
				{
					break;
				}
				num++;
				// Each moved row goes one row height further below the current bottom row and
				// shows the next data item. The loop stops once the last item is shown.
				this.moveList[i].GetTransform().localPosition = new UnityEngine.Vector3(0f, (float) - (this.mItemHeight * (i + 1)) + -this.positionY);
				this.moveList[i].InitRankInfo(this.dataList[num]);
			}
		}
		else if (relative.y < 0f)
		{
			this.edragArrow = ClimbTowerScrollView.eDragArrow.Up;
			if (this.childList.Count == 0)
			{
				return;
			}
			UnityEngine.Transform transform2 = this.childList[0].GetTransform();
			this.positionY = transform2.localPosition.y;
			this.positionY = Mathf.Abs(this.positionY);
			int num2 = (int)(this.positionY / (float)this.mItemHeight);
			if (num2 > 0 && num2 > 0)
			{
				for (int i = this.childList.Count - 1; i >= 0; i--)
				{
					transform2 = this.childList[i].GetTransform();
					this.localY = transform2.localPosition.y + base.transform.localPosition.y + this.DynamicComponent.localPosition.y;
					// This mirrors the downward case, scanning from the bottom while rows are past
					// the lower bound.
					if (this.localY <= -this.offsetY)
					{
						this.moveList.Add(this.childList[i]);
					}
					else
					{
						break;
					}
				}
			}
			for (int i = 0; i < this.moveList.Count; i++)
			{
				if (num2 <= 0)
				{
					break;
				}
				num2--;
				// The moved rows are stacked above the top row and filled with the earlier items,
				// stopping at item 0.
				this.moveList[i].GetTransform().localPosition = new UnityEngine.Vector3(0f, - (this.positionY - ( this.mItemHeight * ( i + 1 ))));
				this.moveList[i].InitRankInfo(this.dataList[num2]);
			}
		}
		// This runs after each move, except when the row list is empty and the method has already
		// returned.
		if (this.mMovePanelCallBack != null)
		{
			this.mMovePanelCallBack();
		}
	}

	public void MoveToZer()
	{
		SpringPanel.Begin(this.mPanel.gameObject, UnityEngine.Vector3.zero, 1000f);
	}
}
