/*
 * On enable it finds the enclosing UIScrollView, subscribes to its drag-finished event and
 * recenters; on disable it unsubscribes. Recenter compares each active child's position in panel
 * space with the clip centre, picks the nearest and starts a SpringPanel that shifts the panel by
 * that offset.
 */
using UnityEngine;
using XLua;

/// <summary>
/// Sits on the grid inside a scroll view; while enabled, it springs the view so that the child
/// nearest to the middle of the clip region comes to the middle, when enabled and after each drag.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
[Hotfix(HotfixFlag.Stateless)]
public class CUICenterOnChild : MonoBehaviour
{
    private const float SPRING_STRENGTH = 8f;

    private UIScrollView m_scrollView;

    void OnEnable()
    {
        // With no scroll view above, nothing is subscribed, and OnDisable skips the unsubscribe.
        m_scrollView = NGUITools.FindInParents<UIScrollView>(transform);
        if (m_scrollView == null)
        {
            return;
        }
        m_scrollView.onDragFinished += OnDragFinished;
        Recenter();
    }

    void OnDisable()
    {
        if (m_scrollView != null)
        {
            m_scrollView.onDragFinished -= OnDragFinished;
        }
    }

    private void OnDragFinished()
    {
        if (enabled)
        {
            Recenter();
        }
    }

    private void Recenter()
    {
        UIPanel panel = m_scrollView.GetComponent<UIPanel>();
        if (panel == null)
        {
            return;
        }
        Vector4 clip = panel.finalClipRegion;
        Transform panelTrans = panel.transform;
        Transform nearest = null;
        Vector3 nearestOffset = Vector3.zero;
        float nearestDistance = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            Vector3 p = panelTrans.InverseTransformPoint(child.position);
            // A locked axis counts as zero. For example, in a horizontal view a child at x=120
            // with the clip centre at 100 gives an offset of (20,0), so the spring moves the panel
            // 20 to the left.
            Vector3 offset = new Vector3(m_scrollView.movement != UIScrollView.Movement.Vertical ? p.x - clip.x : 0f,
                                         m_scrollView.movement != UIScrollView.Movement.Horizontal ? p.y - clip.y : 0f, 0f);
            // Squared length is enough for comparing distances.
            float distance = offset.x * offset.x + offset.y * offset.y;
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = child;
                nearestOffset = offset;
            }
        }
        // A grid with no active child leaves the view where it is.
        if (nearest != null)
        {
            SpringPanel.Begin(panel.gameObject, panelTrans.localPosition - nearestOffset, SPRING_STRENGTH);
        }
    }
}
