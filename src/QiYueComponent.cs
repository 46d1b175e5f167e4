/*
 * Binds one numbered slot of an existing level-up panel to a stack of items, given by its key and
 * owned count. The slot tracks how many of these the player has chosen, from 0 up to m_number.
 * Each unit added or removed is reported to BuddiesLevelUpMediator, together with the item's exp,
 * which is its script argument parsed as a uint. Clicking the slot makes it the mediator's current
 * component and pushes both counts. AutoChoose fills the slot completely for items of quality
 * three or lower.
 */
using UnityEngine;
using Protocol;
using System;

class QiYueComponent
{
    private CButton m_btnQiYue;
    private CPanel m_panel;

    private uint m_key;
    private uint m_number;
    private uint m_chooseNumber;
    /// <summary>
    /// Supplied by the caller; kind 46 selects the uncovered icon branch in the constructor.
    /// </summary>
    private int m_kind;
    /// <summary>
    /// Holds the slot index at first and is replaced by the item quality when the key is nonzero;
    /// AutoChoose compares it to 3.
    /// </summary>
    private int star;

    private BuddiesLevelUpMediator m_levelUpMediator;

    private CSprite m_check;
    private CLabel m_labExp;
    private CItemLoader m_itemLoader;
    private CSprite m_highLight;
    private CSprite m_cover;
    private CSprite m_star;
    private CSprite m_icon;

    public QiYueComponent(CPanel panel, BuddiesLevelUpMediator levelUpMediator, int index, uint key, uint number, int kind)
    {
        m_panel = panel;
        m_levelUpMediator = levelUpMediator;
        m_key = key;
        m_number = number;
        m_kind = kind;
        star = index;

        // Every widget name ends with the slot index, e.g. index 2 reads "(Sprite)icon2".
        m_icon = panel.GetElementBase("(Sprite)icon" + index.ToString()) as CSprite;
        m_labExp = panel.GetElementBase("(Label)qiyueexp" + index.ToString()) as CLabel;
        m_check = panel.GetElementBase("(Sprite)check" + index.ToString()) as CSprite;
        m_highLight = panel.GetElementBase("(Sprite)highlight" + index.ToString()) as CSprite;
        m_cover = panel.GetElementBase("(Sprite)cover" + index.ToString()) as CSprite;
        m_star = panel.GetElementBase("(Sprite)star" + index.ToString()) as CSprite;
        m_highLight.SetActive(false);
        m_check.SetActive(false);

        m_btnQiYue = m_panel.GetElementBase("(Button)qiyue" + index.ToString()) as CButton;
        m_btnQiYue.SetClickDelegate(onQiYueButtonClick);

        // Key 0 is an empty slot: the button is hidden and m_itemLoader is never loaded.
        if (key == 0)
        {
            m_btnQiYue.SetActive(false);
        }
        else
        {
            m_btnQiYue.SetActive(true);

            m_itemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(m_key);

            // The same script argument string is parsed as per-unit exp in AddChooseQiYueNumber
            // and DecreaseChooseQiYueNumber.
            m_labExp.Text = "EXP:" + m_itemLoader.GetScriptArg();
            SetStars(m_itemLoader.GetQuality());
            star = (int)m_itemLoader.GetQuality();
            m_btnQiYue.MySprite.spriteName = Common.GetQualityFrame(m_itemLoader.GetQuality());
            if (kind == 46)
            {
                m_cover.SetActive(false);
                m_icon.SetSprite(m_itemLoader.GetIcon() + "b", false);
            }
            else
            {
                m_cover.SetActive(true);
                // string.Replace swaps every "s" in the icon name for "b", not only a suffix.
                string path = m_itemLoader.GetIcon().Replace("s", "b");
                m_icon.SetSprite(path, false);
            }
        }
        m_chooseNumber = 0;
    }

    public bool AutoChoose()
    {
        // Skipped slots, and slots that fill completely, return true. With m_number 3 and one
        // already chosen, the loop adds two more, checking the mediator's IfManji before each add.
        // If IfManji becomes true, it shows a red tip and returns false.
        if (star <= 3)
        {
            onQiYueButtonClick();
            while (m_chooseNumber < m_number)
            {
                if (m_levelUpMediator.IfManji)
                {
                    string strText = CGUITextLoader.GetText(9999066);
                    SingletonObject<HUDTextMediator>.GetInst().ShowTextTip(strText, Color.red);
                    return false;
                }
                AddChooseQiYueNumber();
            }
        }
        return true;
    }

    private void SetStars(uint index)
    {
        // Quality constants other than these five leave the star sprite unchanged.
        switch (index)
        {
            case DEFINE.ITEM_QUALITY_WHITE:
                m_star.SetSprite("game__0008_一星", false);
                break;
            case DEFINE.ITEM_QUALITY_GREEN:
                m_star.SetSprite("game__0007_二星", false);

                break;
            case DEFINE.ITEM_QUALITY_BLUE:
                m_star.SetSprite("game__0006_三星", false);

                break;
            case DEFINE.ITEM_QUALITY_PURPLE:
                m_star.SetSprite("game__0005_四星", false);

                break;
            case DEFINE.ITEM_QUALITY_RED:
                m_star.SetSprite("game__0004_五星", false);

                break;
        }
    }

    public void SetHighLightActive(bool bActive)
    {
        m_highLight.SetActive(bActive);
    }

    public bool Compare(uint key)
    {
        // Highlight is cleared first and set again only for a nonzero matching key, so calling
        // Compare on every slot leaves just the matches lit.
        SetHighLightActive(false);
        if (key != 0 && m_key == key)
        {
            SetHighLightActive(true);
            return true;
        }
        return false;
    }

    public int GetKind()
    {
        return m_kind;
    }

    public uint GetId()
    {
        return m_key;
    }

    private void onQiYueButtonClick(CButton source = null)
    {
        // This slot's highlight is turned on after the mediator's SetHighLight call.
        m_levelUpMediator.SetHighLight();
        m_highLight.SetActive(true);
        m_levelUpMediator.CurQiYueComponent = this;
        SetNumber();
    }

    public void SetNumber()
    {
        m_levelUpMediator.SetQiYueNumber(m_number);
        m_levelUpMediator.SetChooseQiYueNumber(m_chooseNumber);
    }

    public void AddChooseQiYueNumber()
    {
        // Capped at the owned count. Each added unit shows the check mark, reports the new count
        // and adds that item's exp; uint.Parse throws if the script argument is not numeric.
        if (m_chooseNumber >= m_number)
        {
            return;
        }
        ++m_chooseNumber;
        m_check.SetActive(true);
        m_levelUpMediator.SetChooseQiYueNumber(m_chooseNumber);
        CItemLoader itemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(m_key);
        m_levelUpMediator.AddExp(uint.Parse(itemLoader.GetScriptArg()), m_key, this);
    }

    public void DecreaseChooseQiYueNumber()
    {
        // Stops at zero; the check mark hides when the count returns to 0, and the same per-unit
        // exp is removed.
        if (m_chooseNumber <= 0)
        {
            return;
        }
        --m_chooseNumber;
        if (m_chooseNumber == 0)
        {
            m_check.SetActive(false);
        }
        m_chooseNumber = m_chooseNumber < 0 ? 0 : m_chooseNumber;
        m_levelUpMediator.SetChooseQiYueNumber(m_chooseNumber);
        CItemLoader itemLoader = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(m_key);
        m_levelUpMediator.DecreaseExp(uint.Parse(itemLoader.GetScriptArg()), m_key);
    }
}
