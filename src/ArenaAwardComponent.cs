/*
 * Adds one arena reward entry to the arena's dynamic award list and fills its icon and count from
 * the item table.
 */
using UnityEngine;
using Protocol;
using XLua;

[Hotfix]
[LuaCallCSharp(GenFlag.No)]
public class ArenaAwardComponent
{
    CSprite mawardicon;

    CLabel mawardnum;
    public ArenaAwardComponent(ArenaMediator arena, uint id, uint num)
    {
        CPanel panel = arena.cdynamicAwardComponent.AddItem("component_arenaawarditem", true);

        mawardicon = panel.GetElementBase("(Sprite)awardicon") as CSprite;
        mawardnum = panel.GetElementBase("(Label)awardnum") as CLabel;

        // An id of 0 leaves the added item as created. For any other id the icon size is set even
        // if the item lookup fails: two ids get their own sizes and all others get 50 by 63.
        if (id != 0)
        {
            CItemLoader pChoice = SingletonObject<CStaticDownload<CItemLoader>>.GetInst().GetStaticInfo(id);
            if (pChoice != null)
            {
                mawardicon.SetSprite(pChoice.GetIcon());
                mawardnum.Text = num.ToString();
            }

			switch (id) {
			case 41900102:
				mawardicon.SetSpriteSize(new Vector2(64.0f, 54.0f));
				break;
			case 41900101:
				mawardicon.SetSpriteSize(new Vector2(57.0f, 48.0f));
				break;

			default:
				mawardicon.SetSpriteSize(new Vector2(50.0f, 63.0f));
				break;
			}

        }
    }
}
