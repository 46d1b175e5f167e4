/*
 * Runs one step of a behaviour-tree walk. Each call handles the node that the owning CSimpleBT
 * cursor points at, then moves that shared cursor down to a first child, across to the next
 * sibling, or up to the parent, and sets the parent's state to DONE or FAILED on the way up.
 * Children form a linked list through pChildren and pNext, and a node without pParent acts as the
 * root.
 */
using XLua;

[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class BTNode
{
    public BTNodeType nodeType;
    public BTExcutionState state = BTExcutionState.INIT;
    public CSimpleBT pBT;

    public BTNode pParent;
    public BTNode pChildren;
    public BTNode pNext;

    public void Excute()
    {
        // A root that has finished, with either outcome, resets every listed node to INIT and
        // moves the cursor back onto itself, so the next tick starts a fresh pass.
        if (pParent == null)
        {
            // 处理ROOT与SUBTREE的状态
            if (state == BTExcutionState.DONE || state == BTExcutionState.FAILED)
            {
                pBT.Reset();
                return;
            }
        }

        switch (state)
        {
            case BTExcutionState.INIT:
                switch (nodeType)
                {
                    case BTNodeType.SELECTOR:
                    case BTNodeType.SEQUENCE:
                        if (pChildren != null)
                        {
                            pBT.pCursor = pChildren;
                            state = BTExcutionState.WORKING;
                        }
                        else
                        {
                            // An empty composite finishes at once: at the root or under a sequence
                            // it counts as done, and under a selector it counts as failed.
                            if (pParent == null)
                            {
                                state = BTExcutionState.DONE;
                            }
                            else if (pParent.nodeType == BTNodeType.SELECTOR)
                            {
                                state = BTExcutionState.FAILED;
                            }
                            else if (pParent.nodeType == BTNodeType.SEQUENCE)
                            {
                                state = BTExcutionState.DONE;
                            }
                        }
                        break;
                    // Leaves stay unchanged here, so the cursor rests on a leaf until its state
                    // becomes DONE or FAILED.
                    case BTNodeType.CONDITION:
                    case BTNodeType.ACTION:
                        break;
                }
                break;
            case BTExcutionState.WORKING:
                break;
        }

        // Take a sequence root with children A and B. When A is DONE the cursor moves to B. When B
        // is DONE the root is marked DONE and the cursor returns to it. The root's next call then
        // resets the tree.
        if (state == BTExcutionState.DONE && pParent != null)
        {
            if (pParent.nodeType == BTNodeType.SELECTOR)
            {
                pParent.state = BTExcutionState.DONE;
                pBT.pCursor = pParent;
            }
            else if (pParent.nodeType == BTNodeType.SEQUENCE)
            {
                if (pNext != null)
                {
                    pBT.pCursor = pNext;
                }
                else
                {
                    pParent.state = BTExcutionState.DONE;
                    pBT.pCursor = pParent;
                }
            }
        }
        else if (state == BTExcutionState.FAILED)
        {
            // A selector tries the next sibling and fails only after its last child fails, while a
            // sequence fails at its first failed child.
            if (pParent.nodeType == BTNodeType.SELECTOR)
            {
                if (pNext != null)
                {
                    pBT.pCursor = pNext;
                }
                else
                {
                    pParent.state = BTExcutionState.FAILED;
                    pBT.pCursor = pParent;
                }
            }
            else if (pParent.nodeType == BTNodeType.SEQUENCE)
            {
                pParent.state = BTExcutionState.FAILED;
                pBT.pCursor = pParent;
            }
        }
    }
}
