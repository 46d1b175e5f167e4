/*
 * Creates one node on the tower map inside the mediator's layer container and labels it with a
 * computed layer number. Each node shows exactly one of three visuals: the clickable button, a
 * passed marker or a normal marker. An attached ClimbTowerUpdatePositionComponent receives
 * tempobj's world position, the panel and a texture. SetCamera must be called afterwards to give
 * it the tower camera.
 */
using Protocol;
using UnityEngine;

[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class ClimbTowerLayerComponent
{
	private CButton m_btnJieDian;
	private CLabel m_labLayer;
	private GameObject m_passObj;
	private GameObject m_normalObj;
	public CPanel panel;
	private ClimbTowerMediator towerMediator;
	private int mSelectIndex;
	private ClimbTowerUpdatePositionComponent towerpos;
	private CUITexture mcuiTexture;

	public ClimbTowerLayerComponent(ClimbTowerMediator mediator, GameObject tempobj, int index, int node, CUITexture texture)
	{
		mcuiTexture = texture;
		this.towerMediator = mediator;
		this.panel = mediator.cdynamicLayerComponent.AddItem("component_tiaozhanitem", true);
		this.m_btnJieDian = (this.panel.GetElementBase("(Button)jiedian") as CButton);
		this.m_labLayer = (this.panel.GetElementBase("(Label)jiediannum") as CLabel);
		this.m_normalObj = this.panel.ElementObj.transform.FindChild("feturejiedian").gameObject;
		this.m_passObj = this.panel.ElementObj.transform.FindChild("passjiedian").gameObject;
		this.m_btnJieDian.SetClickDelegate(new ClickDelegate(this.onClickJieDian));
		this.panel.ElementObj.transform.localPosition = new Vector3(0f, 0f);
		int layerCount = 0;
		if (index == 0 && node == 0)
		{
			this.m_btnJieDian.SetActive(true);
			this.m_passObj.SetActive(false);
			this.m_normalObj.SetActive(false);
			layerCount = 1;
		}
		else
		{
			// Every fifth index adds a block of 10 layers, and each node adds 40. For example,
			// index 9 with node 1 gives (10/5)*10 + 1 + 40 = 61, while index 3 with node 0 gives 0
			// + 1 + 0 = 1.
			layerCount = (index + 1) / 5 * 10 + 1 + node * 40;
			// Only every fifth node gets the clickable button. The other nodes show the passed
			// marker when their layer is below the player's current layer, and the normal marker
			// otherwise.
			if ((index + 1) % 5 == 0)
			{
				this.m_btnJieDian.SetActive(true);
				this.m_passObj.SetActive(false);
				this.m_normalObj.SetActive(false);
			}
			else
			{
				this.m_btnJieDian.SetActive(false);
				if (layerCount < SingletonObject<ClimbTowerManager>.GetInst().SelfTowerLayer)
				{
					this.m_passObj.SetActive(true);
					this.m_normalObj.SetActive(false);
				}
				else
				{
					this.m_passObj.SetActive(false);
					this.m_normalObj.SetActive(true);
				}
			}
		}
		this.m_labLayer.Text = layerCount.ToString();
		this.towerpos = this.panel.ElementObj.GetComponent<ClimbTowerUpdatePositionComponent>();
		if (this.towerpos == null)
		{
			this.towerpos = this.panel.ElementObj.AddComponent<ClimbTowerUpdatePositionComponent>();
		}
		this.towerpos.infoPos = tempobj.transform.position;
		this.towerpos.panel = panel;
		towerpos.cuiTexture = mcuiTexture;
	}

	public void SetCamera()
	{
		towerpos.worldCamera = towerMediator.tower.GetCamera;
	}

	private void onBGIsActive(CButton source = null)
	{
		this.m_btnJieDian.SetActive(true);
	}

	private void onClickJieDian(CButton source = null)
	{
		if (source == null)
		{
			return;
		}
		// The layer is read back from the label text rather than from a stored field, so the label
		// must hold a plain integer for int.Parse to succeed.
		string text = source.ElementObj.transform.FindChild("(Label)jiediannum").GetComponent<UILabel>().text;
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		this.mSelectIndex = int.Parse(text);
		// A node can be chosen up to one layer past the player's own layer. For example, with
		// SelfTowerLayer 20, layers up to 21 can be chosen.
		if (SingletonObject<ClimbTowerManager>.GetInst().SelfTowerLayer >= this.mSelectIndex - 1)
		{
			// The chosen layer is stored on the mediator, and the challenge button and its
			// background are shown if they are hidden.
			this.towerMediator.selectIndex = this.mSelectIndex;
			if (!this.towerMediator.btnTiaoZhan.IsActive())
			{
				this.towerMediator.btnTiaoZhan.SetActive(true);
				this.towerMediator.btnBG.SetActive(true);
			}
		}
		else
		{
			MyLog.Log("暂时没通关无法从该节点开始挑战。");
		}
	}
}
