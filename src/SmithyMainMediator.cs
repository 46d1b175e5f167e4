/*
 * Drives the smithy screen. AddEvent binds named panel elements to fields once. Each Open then
 * resets the chest-card flip tweens, fetches the player's home avatar and fills the weapon and
 * clothes upgrade columns through SetStrengthenInfo. That method looks up each equipped item in
 * the static equipment table and shows its name, quality, level, current and next attack or
 * defense value, and upgrade cost. It loads a 3D preview into a UI texture only when the item id's
 * six-digit prefix changes. Each chest display is a two-faced card turned by a pair of rotation
 * tweens, and Close undoes the tweens, releases the previews and unhooks the shop details
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The XLua attributes let Lua call into this class and let its methods be replaced by stateless
/// Lua hotfixes.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No), XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class SmithyMainMediator : CommonMediator
{
	public SmithyMainMediator()
	{
	}

	/// <summary>
	/// Every widget is found by its exact panel element name and cached here, and the rest of the
	/// class assumes these fields are set. If an element is missing or of another type, the as-cast
	/// gives null, and the next line that uses its ElementObj or click delegate needs it to be
	/// non-null.
	/// </summary>
	protected override void AddEvent()
	{
		base.AddEvent();
		this.m_btnNormalOne = (this.panel.GetElementBase("(Button)chestsbuyonechests") as CButton);
		this.m_btnNormalTen = (this.panel.GetElementBase("(Button)chestsbuytenchests") as CButton);
		this.m_btnAdvanceOne = (this.panel.GetElementBase("(Button)treasurebuyonetreasure") as CButton);
		this.m_btnAdvanceTen = (this.panel.GetElementBase("(Button)treasurebuytentreasure") as CButton);
		this.m_btnWeaponStrengthen = (this.panel.GetElementBase("(Button)1weapon") as CButton);
		this.m_btnWeaponStrengthen.SetClickDelegate(new ClickDelegate(this.OnWeaponStrengthenClick));
		this.m_btnClothesStrengthen = (this.panel.GetElementBase("(Button)2clothes") as CButton);
		this.m_btnClothesStrengthen.SetClickDelegate(new ClickDelegate(this.OnClothesStrengthenClick));
		this.m_labWeaponName = (this.panel.GetElementBase("(Label)weaponname") as CLabel);
		this.m_labClothesName = (this.panel.GetElementBase("(Label)clothesname") as CLabel);
		this.m_labAttckValue = (this.panel.GetElementBase("(Label)weaponoriginalnumber1") as CLabel);
		this.m_labNextAttckValue = (this.panel.GetElementBase("(Label)weaponnewnumber1") as CLabel);
		this.m_labDefenseValue = (this.panel.GetElementBase("(Label)clothesoriginalnumber1") as CLabel);
		this.m_labNextDefenseValue = (this.panel.GetElementBase("(Label)clothesnewnumber1") as CLabel);
		this.m_labWeaponPrice = (this.panel.GetElementBase("(Label)weaponprice") as CLabel);
		this.m_labClothesPrice = (this.panel.GetElementBase("(Label)clothesprice") as CLabel);
		this.m_labAttckValue2 = (this.panel.GetElementBase("(Label)weaponoriginalnumber2") as CLabel);
		// Turns off the parent row of the second attack value, so only the first attack label,
		// filled in SetStrengthenInfo, is visible; the defense row below is handled the same way.
		this.m_labAttckValue2.ElementObj.transform.parent.gameObject.SetActive(false);
		this.m_labDefenseValue2 = (this.panel.GetElementBase("(Label)clothesoriginalnumber2") as CLabel);
		this.m_labDefenseValue2.ElementObj.transform.parent.gameObject.SetActive(false);
		this.m_btnSmeltEquip = (this.panel.GetElementBase("(Button)5smeltequip") as CButton);
		this.m_btnSmeltEquip.SetClickDelegate(new ClickDelegate(this.OnSmeltEquipClick));
		// The price labels' parents hold each whole cost row; SetStrengthenInfo hides these rows
		// when an item has no next level.
		this.mObjButtomInfo = this.m_labWeaponPrice.ElementObj.transform.parent.gameObject;
		this.mObjButtomInfo2 = this.m_labClothesPrice.ElementObj.transform.parent.gameObject;
		this.m_normalBoxIntro = (this.panel.GetElementBase("(Button)chests1") as CButton);
		this.m_normalBoxIntro.SetClickDelegate(new ClickDelegate(this.OnOpenNormalIntro));
		this.m_normalBoxBuy = (this.panel.GetElementBase("(Button)chests2") as CButton);
		this.m_normalBoxBuy.SetClickDelegate(new ClickDelegate(this.OnOpenNormalBuy));
		// Each chest starts with its intro face at the local origin and its buy face turned 90
		// degrees on Y, so it is edge-on; a flip swaps these two angles.
		this.m_normalBoxIntro.ElementObj.transform.localPosition = Vector3.zero;
		this.m_normalBoxBuy.ElementObj.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		this.m_advanceBoxIntro = (this.panel.GetElementBase("(Button)treasure1") as CButton);
		this.m_advanceBoxIntro.SetClickDelegate(new ClickDelegate(this.OnOpenAdvanceIntro));
		this.m_advanceBoxBuy = (this.panel.GetElementBase("(Button)treasure2") as CButton);
		this.m_advanceBoxBuy.SetClickDelegate(new ClickDelegate(this.OnOpenAdvanceBuy));
		this.m_advanceBoxIntro.ElementObj.transform.localPosition = Vector3.zero;
		this.m_advanceBoxBuy.ElementObj.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		// Both tween controls come from the intro buttons' owning panels, and RotationTo reuses
		// them for every flip of that chest.
		this.tweenNormalRotation = this.m_normalBoxIntro.ParentPanel.GetTweenRotation();
		this.tweenAdvanceRotation = this.m_advanceBoxIntro.ParentPanel.GetTweenRotation();
		this.weaponAvatar = (this.panel.GetElementBase("(Texture)weapontex") as CUITexture);
		this.clothesAvatar = (this.panel.GetElementBase("(Texture)clothestex") as CUITexture);
		this.m_labNormalTime = (this.panel.GetElementBase("(Label)chestscountdown1") as CLabel);
		this.m_labNormalTime2 = (this.panel.GetElementBase("(Label)chestscountdown2") as CLabel);
		this.m_labNormalTimes = (this.panel.GetElementBase("(Label)chestsfreenumber1") as CLabel);
		this.m_labNormalTimes2 = (this.panel.GetElementBase("(Label)chestsfreenumber2") as CLabel);
		// The parent objects of the countdown, free-count, free-tip and price labels are cached
		// alongside the labels.
		this.m_normalTimeObj = this.m_labNormalTime.ElementObj.transform.parent.gameObject;
		this.m_normalTimeObj2 = this.m_labNormalTime2.ElementObj.transform.parent.gameObject;
		this.m_normalTimesObj = this.m_labNormalTimes.ElementObj.transform.parent.gameObject;
		this.m_normalTimesObj2 = this.m_labNormalTimes2.ElementObj.transform.parent.gameObject;
		this.m_labAdvanceTime = (this.panel.GetElementBase("(Label)treasurecountdown1") as CLabel);
		this.m_labAdvanceTime2 = (this.panel.GetElementBase("(Label)treasurecountdown2") as CLabel);
		this.m_labAdvanceTimes = (this.panel.GetElementBase("(Label)treasurefreenumber1") as CLabel);
		this.m_labAdvanceTimes2 = (this.panel.GetElementBase("(Label)treasurefreenumber2") as CLabel);
		this.m_lengedTimeObj = this.m_labAdvanceTime.ElementObj.transform.parent.gameObject;
		this.m_lengedTimesObj = this.m_labAdvanceTimes.ElementObj.transform.parent.gameObject;
		this.m_lengedTimeObj2 = this.m_labAdvanceTime2.ElementObj.transform.parent.gameObject;
		this.m_lengedTimesObj2 = this.m_labAdvanceTimes2.ElementObj.transform.parent.gameObject;
		this.m_labWeaponLevel = (this.panel.GetElementBase("(Label)weaponquality") as CLabel);
		this.m_labClothesLevel = (this.panel.GetElementBase("(Label)clothesquality") as CLabel);
		this.m_labNormalTip = (this.panel.GetElementBase("(Label)chestsfree1") as CLabel);
		this.m_labNormalTip2 = (this.panel.GetElementBase("(Label)chestsfree2") as CLabel);
		this.m_normalFreeObj = this.m_labNormalTip.ElementObj.transform.parent.gameObject;
		this.m_normalFreeObj2 = this.m_labNormalTip2.ElementObj.transform.parent.gameObject;
		this.m_labNormalPrice = (this.panel.GetElementBase("(Label)chestsbuynumber1") as CLabel);
		this.m_normalPriceObj = this.m_labNormalPrice.ElementObj.transform.parent.gameObject;
		// The normal chest price label is given the fixed value 5000 once, at bind time; nothing
		// else in this class writes it.
		this.m_labNormalPrice.Text = 5000.ToString();
		this.m_labAdvanceTip = (this.panel.GetElementBase("(Label)treasurefree1") as CLabel);
		this.m_labAdvanceTip2 = (this.panel.GetElementBase("(Label)treasurefree2") as CLabel);
		this.m_advanceFreeObj = this.m_labAdvanceTip.ElementObj.transform.parent.gameObject;
		this.m_advanceFreeObj2 = this.m_labAdvanceTip2.ElementObj.transform.parent.gameObject;
		this.m_labNormalPrice1 = (this.panel.GetElementBase("(Label)chestsbuyonechestsnumber") as CLabel);
		this.m_labNormalPrice2 = (this.panel.GetElementBase("(Label)chestsbuytenchestsnumber") as CLabel);
		this.m_labAdvancePrice1 = (this.panel.GetElementBase("(Label)treasurebuyonechestsnumber") as CLabel);
		this.m_labAdvancePrice2 = (this.panel.GetElementBase("(Label)treasurebuytenchestsnumber") as CLabel);
		// The weapon and clothes previews use separate loaders, so each can be rebuilt or released
		// on its own.
		this.equipLoad = new EquipLoading(false);
		this.clothesLoad = new EquipLoading(false);
	}

	public override void Open()
	{
		base.Open();
		// Stops any flip left running from the last visit, so the cards are not mid-rotation when
		// the panel reappears.
		this.tweenNormalRotation.Stop(this.m_normalBoxIntro.ElementObj);
		this.tweenNormalRotation.Stop(this.m_normalBoxBuy.ElementObj);
		this.tweenAdvanceRotation.Stop(this.m_advanceBoxIntro.ElementObj);
		this.tweenAdvanceRotation.Stop(this.m_advanceBoxBuy.ElementObj);
		// The singletons are fetched again on every open; SetStrengthenInfo and RefreshMediator
		// read the equipped item ids from avatarInfo.
		this.equipItemManager = SingletonObject<EquipItemManager>.GetInst();
		this.mcPlayer = SingletonObject<CPlayer>.GetInst();
		this.avatarInfo = this.mcPlayer.GetHomeAvatarInfo();
		// These sentinel ids make the next SetStrengthenInfo reload both previews. Their first six
		// digits are 100000, so an equipped id such as 10203001, with prefix 102030, counts as a
		// change.
		this.beforeid = 10000000u;
		this.beforeCloth = 10000000u;
		this.SetStrengthenInfo();
		// Registers RefreshMediator as the shop details close callback; this assignment replaces
		// any earlier handler, and Close clears it again.
		ShopDetailsMediator inst = SingletonObject<ShopDetailsMediator>.GetInst();
		inst.onComMediatorClose = new ShopDetailsMediator.ComMediatorClose(this.RefreshMediator);
	}

	public override void Close(CButton source = null)
	{
		// Resets the tweens and re-enables the colliders before the home panel opens, then
		// releases the previews. Clearing the callback at the end stops ShopDetailsMediator from
		// calling RefreshMediator on the closed screen.
		base.Close(source);
		this.BeginToStart();
		this.OpenHomeBasePanel();
		this.ReleaseAvatar();
		ShopDetailsMediator inst = SingletonObject<ShopDetailsMediator>.GetInst();
		inst.onComMediatorClose = null;
	}

	/// <summary>
	/// When the equipped weapon's next equipment id is zero, meaning it has no further level, this
	/// shows text 9922004 in red and leaves curEquipType unchanged. Otherwise it sets the weapon,
	/// 0, as the current upgrade target.
	/// </summary>
	private void OnWeaponStrengthenClick(CButton button)
	{
		if (button == null)
		{
			return;
		}
		CEquipLoader cequipLoader = null;
		Dictionary<uint, CEquipLoader> dict = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetDict();
		dict.TryGetValue(this.avatarInfo.uiWeaponID, out cequipLoader);
		if (cequipLoader.GetNextEquipID() == 0u)
		{
			string text = CGUITextLoader.GetText(9923004u);
			SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(text, Color.red);
			return;
		}
		this.curEquipType = 0;
	}

	/// <summary>
	/// Same as the weapon handler, but for the equipped clothes; it sets curEquipType to 1 when an
	/// upgrade exists.
	/// </summary>
	private void OnClothesStrengthenClick(CButton button)
	{
		if (button == null)
		{
			return;
		}
		CEquipLoader cequipLoader = null;
		Dictionary<uint, CEquipLoader> dict = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetDict();
		dict.TryGetValue(this.avatarInfo.uiClothesID, out cequipLoader);
		if (cequipLoader.GetNextEquipID() == 0u)
		{
			string text = CGUITextLoader.GetText(9923004u);
			SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(text, Color.red);
			return;
		}
		this.curEquipType = 1;
	}

	/// <summary>
	/// Opens the smelting screen only if it is not already open.
	/// </summary>
	private void OnGoEquipSmelt()
	{
		SmeltMediator inst = SingletonObject<SmeltMediator>.GetInst();
		if (!inst.IsOpen)
		{
			inst.Open();
		}
	}

	private void OnSmeltEquipClick(CButton button)
	{
		if (button == null)
		{
			return;
		}
		// Clicks are ignored while the card animation screen is open, so smelting cannot be opened
		// over that animation.
		if (SingletonObject<CardAnimationMediator>.GetInst().IsOpen)
		{
			return;
		}
		SingletonObject<SmeltMediator>.GetInst().Open();
	}

	/// <summary>
	/// Fills the weapon column first and then the clothes column. Each early return leaves any
	/// later labels with their old text; for example, a weapon missing from the tech table stops
	/// before any clothes label is touched.
	/// </summary>
	public void SetStrengthenInfo()
	{
		// base.SetValue runs before the isFirstOpen check, so the base values refresh even when
		// the rest of the method is skipped.
		base.SetValue();
		if (this.isFirstOpen)
		{
			return;
		}
		// Both previews are released first and rebuilt below only where the id-prefix check finds
		// a change.
		this.ReleaseAvatar();
		Dictionary<uint, CEquipLoader> dict = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetDict();
		if (dict == null)
		{
			return;
		}
		if (this.avatarInfo == null)
		{
			return;
		}
		CEquipLoader cequipLoader = null;
		dict.TryGetValue(this.avatarInfo.uiWeaponID, out cequipLoader);
		if (cequipLoader == null)
		{
			return;
		}
		this.curid = cequipLoader.GetKey();
		// Only the first six decimal digits are compared, so ids such as 10203001 and 10203002
		// keep the loaded model and only the labels update. Substring(0, 6) requires the id to
		// have at least six digits.
		string str = this.beforeid.ToString().Substring(0, 6);
		string str2 = this.curid.ToString().Substring(0, 6);
		if (str != str2)
		{
			this.beforeid = this.curid;
			this.equipLoad.Init();
			this.equipLoad.InitEquip(cequipLoader.GetKey());
			// The weapon model is placed off to the side at y 1000, apart from the clothes model
			// at x 1000, and rendered into weaponAvatar. The aspect ratio comes from the texture's
			// own size.
			this.equipLoad.SetPosition(new Vector3(0f, 1000f, 0f));
			this.weaponAvatar.texture = null;
			this.equipLoad.SetUITexture = this.weaponAvatar;
			this.equipLoad.SetAspect(this.weaponAvatar.Size.x / this.weaponAvatar.Size.y);
		}
		this.m_labWeaponName.Text = cequipLoader.GetItemColorName();
		// In each GetIntensifyUse entry, [0] is an item key and [1] is the cost. Every pass writes
		// the same price and level labels, so with several entries the last one is what stays
		// shown.
		if (cequipLoader.GetIntensifyUse().Count > 0)
		{
			for (int i = 0; i < cequipLoader.GetIntensifyUse().Count; i++)
			{
				// A next equipment id of zero marks the top level: the level label shows text
				// 9922021 alone and the cost row is hidden.
				if (cequipLoader.GetNextEquipID() == 0u)
				{
					this.m_labWeaponLevel.Text = CGUITextLoader.GetText(9922021u);
					this.mObjButtomInfo.SetActive(false);
				}
				else
				{
					this.mObjButtomInfo.SetActive(true);
					CItemLoader staticInfo = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(cequipLoader.GetIntensifyUse()[i][0]);
					int num = (int)cequipLoader.GetIntensifyUse()[i][1];
					this.m_labWeaponPrice.Text = num.ToString();
					// The cost is white when CheckGoldCoin accepts the amount and red when it does
					// not; RefreshMediator repeats only this coloring.
					if (base.CheckGoldCoin(num, false))
					{
						this.m_labWeaponPrice.SetColor(Color.white);
					}
					else
					{
						this.m_labWeaponPrice.SetColor(Color.red);
					}
					uint qualityLevel = cequipLoader.GetQualityLevel();
					uint level = cequipLoader.GetLevel();
					// Quality picks a text id offset from 9922021, so quality 2 gives 9922023. The
					// level is then formatted into text 9922032 and appended.
					string text = CGUITextLoader.GetText(9922021u + qualityLevel);
					this.m_labWeaponLevel.Text = text + CGUITextLoader.GetTextS(9922032u, new object[]
					{
						level
					});
				}
			}
		}
		else
		{
			MyLog.Log("streng use is null");
		}
		// The attack value comes from the tech table entry keyed by the item's text id, passing
		// attackvaluemax through CTechLoader.CalculateAttributeValue.
		CTechLoader staticInfo2 = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(cequipLoader.GetTextID());
		if (staticInfo2 == null)
		{
			return;
		}
		this.m_labAttckValue.Text = CTechLoader.CalculateAttributeValue(staticInfo2.attackvaluemax).ToString();
		uint nextEquipID = cequipLoader.GetNextEquipID();
		// The next value is read through the equipment entry that the next id points to; at the
		// top level the label is emptied.
		if (nextEquipID != 0u)
		{
			CEquipLoader staticInfo3 = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(nextEquipID);
			CTechLoader staticInfo4 = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(staticInfo3.GetTextID());
			this.m_labNextAttckValue.Text = CTechLoader.CalculateAttributeValue(staticInfo4.attackvaluemax).ToString();
		}
		else
		{
			this.m_labNextAttckValue.Text = string.Empty;
		}
		// Clothes go through the same steps with fangyuvalue as the defense stat. Here the values
		// are written before the cost and level block.
		CEquipLoader cequipLoader2 = null;
		dict.TryGetValue(this.avatarInfo.uiClothesID, out cequipLoader2);
		if (cequipLoader2 == null)
		{
			return;
		}
		this.curCloth = cequipLoader2.GetKey();
		string str3 = this.beforeCloth.ToString().Substring(0, 6);
		string str4 = this.curCloth.ToString().Substring(0, 6);
		if (str3 != str4)
		{
			this.beforeCloth = this.curCloth;
			this.clothesLoad.Init();
			this.clothesLoad.InitEquip(cequipLoader2.GetKey());
			this.clothesLoad.SetPosition(new Vector3(1000f, 0f, 0f));
			this.clothesAvatar.texture = null;
			this.clothesLoad.SetUITexture = this.clothesAvatar;
			this.clothesLoad.SetAspect(this.clothesAvatar.Size.x / this.clothesAvatar.Size.y);
		}
		this.m_labClothesName.Text = cequipLoader2.GetItemColorName();
		staticInfo2 = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(cequipLoader2.GetTextID());
		if (staticInfo2 == null)
		{
			return;
		}
		this.m_labDefenseValue.Text = CTechLoader.CalculateAttributeValue(staticInfo2.fangyuvalue).ToString();
		uint nextEquipID2 = cequipLoader2.GetNextEquipID();
		if (nextEquipID2 != 0u)
		{
			CEquipLoader staticInfo5 = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetStaticInfo(nextEquipID2);
			CTechLoader staticInfo6 = SingletonObject<CStaticDownload<CTechLoader>>.GetInst().GetStaticInfo(staticInfo5.GetTextID());
			this.m_labNextDefenseValue.Text = CTechLoader.CalculateAttributeValue(staticInfo6.fangyuvalue).ToString();
		}
		else
		{
			this.m_labNextDefenseValue.Text = string.Empty;
		}
		if (cequipLoader2.GetIntensifyUse().Count > 0)
		{
			for (int j = 0; j < cequipLoader2.GetIntensifyUse().Count; j++)
			{
				if (cequipLoader2.GetNextEquipID() == 0u)
				{
					this.m_labClothesLevel.Text = CGUITextLoader.GetText(9922021u);
					this.mObjButtomInfo2.SetActive(false);
				}
				else
				{
					this.mObjButtomInfo2.SetActive(true);
					CItemLoader staticInfo7 = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(cequipLoader2.GetIntensifyUse()[j][0]);
					int num2 = (int)cequipLoader2.GetIntensifyUse()[j][1];
					this.m_labClothesPrice.Text = num2.ToString();
					if (base.CheckGoldCoin(num2, false))
					{
						this.m_labClothesPrice.SetColor(Color.white);
					}
					else
					{
						this.m_labClothesPrice.SetColor(Color.red);
					}
					uint qualityLevel2 = cequipLoader2.GetQualityLevel();
					uint level2 = cequipLoader2.GetLevel();
					string text2 = CGUITextLoader.GetText(9922021u + qualityLevel2);
					this.m_labClothesLevel.Text = text2 + CGUITextLoader.GetTextS(9922032u, new object[]
					{
						level2
					});
				}
			}
		}
		else
		{
			MyLog.Log("streng use is null");
		}
	}

	/// <summary>
	/// Each of the four flip handlers records the clicked face as the one turning away and the
	/// other face of the same chest as the one turning in. The advance and normal chests keep
	/// separate start and end fields, so TweenRoationEnd can re-enable both pairs.
	/// </summary>
	private void OnOpenAdvanceBuy(CButton source = null)
	{
		this.startLegendGameObj = source.ElementObj;
		this.endLegendGameObj = this.m_advanceBoxIntro.ElementObj;
		this.RotationTo(this.startLegendGameObj, this.endLegendGameObj, this.tweenAdvanceRotation);
	}

	private void OnOpenAdvanceIntro(CButton source = null)
	{
		this.startLegendGameObj = source.ElementObj;
		this.endLegendGameObj = this.m_advanceBoxBuy.ElementObj;
		this.RotationTo(this.startLegendGameObj, this.endLegendGameObj, this.tweenAdvanceRotation);
	}

	private void OnOpenNormalBuy(CButton source = null)
	{
		this.startNormalGameObj = source.ElementObj;
		this.endNormalGamObj = this.m_normalBoxIntro.ElementObj;
		this.RotationTo(this.startNormalGameObj, this.endNormalGamObj, this.tweenNormalRotation);
	}

	private void OnOpenNormalIntro(CButton source = null)
	{
		this.startNormalGameObj = source.ElementObj;
		this.endNormalGamObj = this.m_normalBoxBuy.ElementObj;
		this.RotationTo(this.startNormalGameObj, this.endNormalGamObj, this.tweenNormalRotation);
	}

	/// <summary>
	/// Disables both faces' colliders so no click lands mid-flip, then turns the start face from 0
	/// to 90 degrees on Y and the end face from 90 back to 0. The end face gets moveTime where the
	/// start face gets 0, so with moveTime 0.25 the second half follows the first and the flip
	/// spans about 0.5 seconds.
	/// </summary>
	private void RotationTo(GameObject startobj, GameObject endobj, UITweenControl<TweenRotation> tempControl)
	{
		this.SetEnableClick(startobj, endobj, false);
		tempControl.Begin(startobj, Quaternion.Euler(Vector3.zero), Quaternion.Euler(new Vector3(0f, 90f, 0f)), this.moveTime, 0f, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
		tempControl.Begin(endobj, Quaternion.Euler(new Vector3(0f, 90f, 0f)), Quaternion.Euler(Vector3.zero), this.moveTime, this.moveTime, AnimationCurveTool.CurveBaseType.AddCurve, UITweener.Method.Linear, UITweener.Style.Once, 0, null);
		// The finish callback is attached after both Begin calls; it is what turns clicks back on.
		tempControl.SetFinishDelegate(new EventDelegate.Callback(this.TweenRoationEnd), true);
	}

	/// <summary>
	/// Re-enables the colliders of whichever pairs were last recorded, for both chests. It then
	/// clears the finish delegate on both controls so the callback does not stay attached for later
	/// tweens.
	/// </summary>
	private void TweenRoationEnd()
	{
		if (this.startLegendGameObj != null && this.endLegendGameObj != null)
		{
			this.SetEnableClick(this.startLegendGameObj, this.endLegendGameObj, true);
		}
		if (this.tweenAdvanceRotation != null)
		{
			this.tweenAdvanceRotation.SetFinishDelegate(null, true);
		}
		if (this.startNormalGameObj != null && this.endNormalGamObj != null)
		{
			this.SetEnableClick(this.startNormalGameObj, this.endNormalGamObj, true);
		}
		if (this.tweenNormalRotation != null)
		{
			this.tweenNormalRotation.SetFinishDelegate(null, true);
		}
	}

	/// <summary>
	/// Returns both chests to their starting faces: it drops the tween callbacks, stops the tweens,
	/// sets the intro faces to 0 and the buy faces to 90 degrees, and turns all four colliders back
	/// on. This way a flip cut short by Close cannot leave a card edge-on or unclickable.
	/// </summary>
	private void BeginToStart()
	{
		this.tweenNormalRotation.RemoveEventDelegate();
		this.tweenNormalRotation.SetFinishDelegate(null, true);
		this.tweenAdvanceRotation.RemoveEventDelegate();
		this.tweenAdvanceRotation.SetFinishDelegate(null, true);
		this.tweenNormalRotation.Stop(this.m_normalBoxIntro.ElementObj);
		this.tweenNormalRotation.Stop(this.m_normalBoxBuy.ElementObj);
		this.tweenAdvanceRotation.Stop(this.m_advanceBoxIntro.ElementObj);
		this.tweenAdvanceRotation.Stop(this.m_advanceBoxBuy.ElementObj);
		this.m_normalBoxIntro.ElementObj.transform.eulerAngles = Vector3.zero;
		this.m_normalBoxBuy.ElementObj.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		this.m_advanceBoxIntro.ElementObj.transform.eulerAngles = Vector3.zero;
		this.m_advanceBoxBuy.ElementObj.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		this.SetEnableClick(this.m_normalBoxIntro.ElementObj, this.m_normalBoxBuy.ElementObj, true);
		this.SetEnableClick(this.m_advanceBoxIntro.ElementObj, this.m_advanceBoxBuy.ElementObj, true);
	}

	/// <summary>
	/// Sets the BoxCollider enabled state on each given object, skipping null objects and objects
	/// with no BoxCollider; clicks on the chest faces depend on these colliders.
	/// </summary>
	private void SetEnableClick(GameObject startobj, GameObject endobj, bool flag)
	{
		if (null != startobj)
		{
			BoxCollider component = startobj.GetComponent<BoxCollider>();
			if (null != component)
			{
				component.enabled = flag;
			}
		}
		if (null != endobj)
		{
			BoxCollider component2 = endobj.GetComponent<BoxCollider>();
			if (null != component2)
			{
				component2.enabled = flag;
			}
		}
		startobj = null;
		endobj = null;
	}

	/// <summary>
	/// Frees both preview models with eObjectDestroyType.Memory; the null checks cover calls made
	/// before AddEvent has created the loaders.
	/// </summary>
	private void ReleaseAvatar()
	{
		if (this.clothesLoad != null)
		{
			this.clothesLoad.Release(eObjectDestroyType.Memory);
		}
		if (this.equipLoad != null)
		{
			this.equipLoad.Release(eObjectDestroyType.Memory);
		}
	}

	/// <summary>
	/// Updates only the colors of the two cost labels, not their text, by repeating the
	/// CheckGoldCoin test from SetStrengthenInfo. With several cost entries, the last entry decides
	/// the color, and the same missing-data cases end it early.
	/// </summary>
	private void RefreshMediator()
	{
		this.SetValueImmediate();
		Dictionary<uint, CEquipLoader> dict = SingletonObject<CStaticDownload<CEquipLoader>>.GetInst().GetDict();
		if (dict == null)
		{
			return;
		}
		if (this.avatarInfo == null)
		{
			return;
		}
		CEquipLoader cequipLoader = null;
		dict.TryGetValue(this.avatarInfo.uiWeaponID, out cequipLoader);
		if (cequipLoader == null)
		{
			return;
		}
		if (cequipLoader.GetIntensifyUse().Count > 0)
		{
			for (int i = 0; i < cequipLoader.GetIntensifyUse().Count; i++)
			{
				if (cequipLoader.GetNextEquipID() != 0u)
				{
					CItemLoader staticInfo = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(cequipLoader.GetIntensifyUse()[i][0]);
					int num = (int)cequipLoader.GetIntensifyUse()[i][1];
					if (base.CheckGoldCoin(num, false))
					{
						this.m_labWeaponPrice.SetColor(Color.white);
					}
					else
					{
						this.m_labWeaponPrice.SetColor(Color.red);
					}
				}
			}
		}
		CEquipLoader cequipLoader2 = null;
		dict.TryGetValue(this.avatarInfo.uiClothesID, out cequipLoader2);
		if (cequipLoader2 == null)
		{
			return;
		}
		if (cequipLoader2.GetIntensifyUse().Count > 0)
		{
			for (int j = 0; j < cequipLoader2.GetIntensifyUse().Count; j++)
			{
				if (cequipLoader2.GetNextEquipID() != 0u)
				{
					CItemLoader staticInfo2 = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(cequipLoader2.GetIntensifyUse()[j][0]);
					int num2 = (int)cequipLoader2.GetIntensifyUse()[j][1];
					if (base.CheckGoldCoin(num2, false))
					{
						this.m_labClothesPrice.SetColor(Color.white);
					}
					else
					{
						this.m_labClothesPrice.SetColor(Color.red);
					}
				}
			}
		}
	}

	/// <summary>
	/// Refreshes only the base values and leaves the equipment columns as they are.
	/// </summary>
	public void UpdateData()
	{
		base.SetValue();
	}

	public eSelectType selectChestType = eSelectType.None;

	private CButton m_btnWeaponStrengthen;

	private CButton m_btnClothesStrengthen;

	private CLabel m_labWeaponName;

	private CLabel m_labClothesName;

	private CLabel m_labAttckValue;

	private CLabel m_labNextAttckValue;

	private CLabel m_labDefenseValue;

	private CLabel m_labNextDefenseValue;

	private CLabel m_labWeaponPrice;

	private CLabel m_labClothesPrice;

	private CButton m_btnSmeltEquip;

	private CUITexture weaponAvatar;

	private CUITexture clothesAvatar;

	private EquipLoading equipLoad;

	private EquipLoading clothesLoad;

	private GameObject mObjButtomInfo;

	private GameObject mObjButtomInfo2;

	private CLabel m_labAttckValue2;

	private CLabel m_labDefenseValue2;

	private CPlayer mcPlayer;

	/// <summary>
	/// Set to 0 by the weapon click and to 1 by the clothes click, and only when that item still
	/// has a next level.
	/// </summary>
	public ushort curEquipType;

	public eRandomChestType randomChestType;

	private EquipItemManager equipItemManager;

	private CButton m_normalBoxIntro;

	private CButton m_normalBoxBuy;

	private CButton m_advanceBoxIntro;

	private CButton m_advanceBoxBuy;

	/// <summary>
	/// Faces of the advance chest's last flip, kept so TweenRoationEnd can re-enable them; the
	/// normal chest's pair is stored separately below.
	/// </summary>
	private GameObject startLegendGameObj;

	private UITweenControl<TweenRotation> tweenNormalRotation;

	private UITweenControl<TweenRotation> tweenAdvanceRotation;

	private GameObject endLegendGameObj;

	private GameObject startNormalGameObj;

	private GameObject endNormalGamObj;

	/// <summary>
	/// Duration in seconds of each half of a chest flip; the incoming face starts turning after the
	/// outgoing face finishes.
	/// </summary>
	private float moveTime = 0.25f;

	private GameObject m_normalTimeObj;

	private GameObject m_normalTimeObj2;

	private GameObject m_normalTimesObj;

	private GameObject m_normalTimesObj2;

	private CLabel m_labNormalTime;

	private CLabel m_labNormalTime2;

	private CLabel m_labNormalTimes;

	private CLabel m_labNormalTimes2;

	private GameObject m_lengedTimeObj;

	private GameObject m_lengedTimeObj2;

	private GameObject m_lengedTimesObj;

	private GameObject m_lengedTimesObj2;

	private CLabel m_labAdvanceTime;

	private CLabel m_labAdvanceTime2;

	private CLabel m_labAdvanceTimes;

	private CLabel m_labAdvanceTimes2;

	private CLabel m_labWeaponLevel;

	private CLabel m_labClothesLevel;

	private CLabel m_labNormalTip;

	private CLabel m_labNormalTip2;

	private GameObject m_normalFreeObj;

	private GameObject m_normalFreeObj2;

	private CLabel m_labNormalPrice;

	private GameObject m_normalPriceObj;

	private CLabel m_labAdvanceTip;

	private CLabel m_labAdvanceTip2;

	private GameObject m_advanceFreeObj;

	private GameObject m_advanceFreeObj2;

	private CLabel m_labAdvancePrice;

	private GameObject m_advancePriceObj;

	private CLabel m_labNormalPrice1;

	private CLabel m_labNormalPrice2;

	private CLabel m_labAdvancePrice1;

	private CLabel m_labAdvancePrice2;

	private CButton m_btnNormalOne;

	private CButton m_btnNormalTen;

	private CButton m_btnAdvanceOne;

	private CButton m_btnAdvanceTen;

	/// <summary>
	/// beforeid and beforeCloth hold the id whose preview is loaded, while curid and curCloth hold
	/// the id just read from the table. Only the first six digits of each pair are compared.
	/// </summary>
	private uint beforeid;

	private uint curid;

	private uint beforeCloth;

	private uint curCloth;

	private enum eMoveDirection
	{
		None,

		Up,

		Down
	}
}
