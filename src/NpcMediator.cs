/*
 * Shows name labels above home NPCs. NpcMediator owns the dynamic component that holds one item
 * per NPC and registers each NpcNameComponent in CHomeNpc's NpcNameDic by NPC id. Each component
 * fills its label, wires its bubble button to route the player to that NPC, and attaches
 * NpcNameUpdatePos so the item follows the NPC on screen. Close empties the dictionary and the
 * component's items.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class NpcMediator : BillboardMediator
{
	private CDynamicComponent mcdynamicNameComponent;

      /// <summary>
      /// The base mediator is given the name of the dynamic component element that holds the NPC
      /// name items.
      /// </summary>
      public NpcMediator():base("(DynamicComponent)npcname")
    {
	}

	public override void Close (CButton source = null)
  {
  	base.Close (source);
    // Clears the shared NPC name registry as well as the items, so InitHomeNpcName must be called
    // again after reopening.
    SingletonObject<CHomeNpc>.GetInst().NpcNameDic.Clear();
  	ReleaseNpcName();
  }

	//初始化npc头顶名字
	public void InitHomeNpcName(CHomeBaseNpc npc)
	{
		// Each call adds one item and registers it under the NPC's loader ID.
		mcdynamicNameComponent = m_pDymComponent;
		NpcNameComponent homeNpc = new NpcNameComponent(this, npc);
		SingletonObject<CHomeNpc>.GetInst().NpcNameDic.Add(npc.homeNpcLoader.ID ,homeNpc);
		
		homeNpc.SetCamera(SingletonObject<CCamera>.GetInst().GetCamera());
		homeNpc.panel.SetActive(false);
		//激活NPC icon的摄像机更新
		homeNpc.panel.SetActive(true);
  }

	public CDynamicComponent CdynamicNameComponent
	{
		get
		{
			return mcdynamicNameComponent;
		}

	}

	public void ReleaseNpcName()
	{
  	if(CdynamicNameComponent != null)
		{
  		CdynamicNameComponent.ClearItem();
		}
  }
	
	

}

[Hotfix]
[LuaCallCSharp]
public class NpcNameComponent
{
	private NpcMediator npcMediator;
	private CLabel m_labNpcName;
	private CButton m_btnNpc;

	public CPanel panel;

	Camera worldCamera;
	Vector3 npcPos = new Vector3();
	CHomeBaseNpc homeBaseNpc;
	/// <summary>
	/// Creates a name item in the mediator's dynamic component, so InitHomeNpcName must have set
	/// that component first. The bubble starts hidden and clicking it routes to the NPC. A
	/// position-tracking component is reused or added and fed the NPC's position, body height,
	/// panel and the current camera.
	/// </summary>
	public NpcNameComponent(NpcMediator npc, CHomeBaseNpc homenpc)
	{
		npcMediator = npc;
		homeBaseNpc = homenpc;
		panel = npc.CdynamicNameComponent.AddItem("component_npcname", true);
		m_labNpcName = panel.GetElementBase("(Label)npcname") as CLabel;
		m_btnNpc = panel.GetElementBase("(Button)npcbubble") as CButton;
		m_btnNpc.SetActive(false);
		m_btnNpc.SetClickDelegate(onNpcClick);
		m_labNpcName.Text = homenpc.homeNpcLoader.name;

		npcPos = homenpc.npcposition;
		NpcNameUpdatePos coi = panel.ElementObj.GetComponent<NpcNameUpdatePos>();
		if(coi == null)
		{
			coi = panel.ElementObj.AddComponent<NpcNameUpdatePos>();
		}
		coi.npcHightFix = homenpc.npcBodyHight;
		coi.npcPos = npcPos;
         coi.panel = panel;
		coi.worldCamera = SingletonObject<CCamera>.GetInst().GetCamera();
 }
	
	//点击Npc触发
	void onNpcClick(CButton source = null)
	{
		// Clicking does nothing when the component has no NPC; otherwise the NPC's ID is passed to
		// NpcUIManager as the destination.
		if (homeBaseNpc != null)
		{
			uint npcId = homeBaseNpc.homeNpcLoader.ID;
			SingletonObject<NpcUIManager>.GetInst().SetDestPosition(npcId);
		}
	}
	/// <summary>
	/// Pairs the bubble's GameObject with its click handler.
	/// </summary>
	public KeyValuePair<GameObject, ClickDelegate> GetKeyValue()
	{
		return new KeyValuePair<GameObject, ClickDelegate>(m_btnNpc.ElementObj, onNpcClick);
	}
	public void SetCamera(Camera cam)
	{
		worldCamera = cam;
	}
	public void SetBubbleActive(bool flag)
	{
		m_btnNpc.SetActive(flag);
	}
	
	public bool GetBubbleActive()
	{
		return m_btnNpc.IsActive();
	}

}
