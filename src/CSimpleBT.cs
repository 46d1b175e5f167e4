/*
 * Owns a behaviour tree's nodes and cursor: Update runs the cursor node once, and Reset returns
 * every listed node to INIT and the cursor to the root.
 */
using System.Collections.Generic;
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CSimpleBT
{
    public BTNode pRoot;
    public BTNode pCursor;
    public List<BTNode> pNodes = new List<BTNode>();

    public void Reset()
    {
        foreach (var node in this.pNodes)
            node.state = BTExcutionState.INIT;

        pCursor = pRoot;
    }

    public void Update()
    {
        pCursor.Excute();
    }
}
