using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// Moves a gold pick-up word (icon and amount) of the battle's FlywordMediator: it follows the
/// screen point of where the gold was picked up, rises ever faster and fades; when the fade is
/// over the word's panel is handed back to the mediator.
/// </summary>
[LuaCallCSharp]
[Hotfix]
public class FlyWordControl : MonoBehaviour
{
    private FlywordMediator m_mediator;
    private CPanel m_panel;
    private Vector3 m_anchorDot = Vector3.zero;   // where in the world the word started
    private bool m_bStart;
    private float m_up = 0f;                       // how far it has risen
    private float m_factor = 200f;
    private float m_speed = 15f;
    private UIGrid m_grid;
    private List<GameObject> m_wordArray = new List<GameObject>();
    private List<UITweenControl<TweenAlpha>> m_alphaTweens = new List<UITweenControl<TweenAlpha>>();

    void Update()
    {
        Camera camera = SingletonObject<CCamera>.GetInst().GetCamera();
        if (camera == null || m_mediator == null || m_mediator.MyAnchorCamera == null)
        {
            return;
        }
        // Screen point of the anchor on the 1136 x 640 design canvas, centred: the screen centre
        // is (0, 0) and y grows upwards.
        Vector3 screen = camera.WorldToScreenPoint(m_anchorDot);
        float x = screen.x / Screen.width * 1136f - 568f;
        float y = screen.y / Screen.height * 640f - 320f;
        if (m_bStart)
        {
            // The rise speeds up every frame.
            m_factor += m_speed * 2f;
            m_up += TimerEx.DeltaTime * m_factor;
        }
        // Only x is rescaled to the real screen width; y stays in 640-high design units.
        x = x / m_mediator.MyAnchorCamera.resolutionScale * (Screen.width / 1136f);
        transform.localPosition = new Vector3(x, y + m_up, transform.localPosition.z);
    }

    /// <summary>
    /// Starts the word from npcPos, rising from zero.
    /// </summary>
    public void SetFlyword(CPanel panel, FlywordMediator mediator, Vector3 npcPos)
    {
        m_mediator = mediator;
        m_panel = panel;
        m_anchorDot = npcPos;
        m_up = 0f;
        m_bStart = true;
    }

    public void ClearWordList()
    {
        m_wordArray.Clear();
    }

    /// <summary>
    /// Adds a part of the word (icon or amount); the parts are laid out side by side by the grid
    /// of their common parent.
    /// </summary>
    public void SetWordArray(GameObject word)
    {
        if (m_grid == null)
        {
            m_grid = word.transform.parent.gameObject.GetComponent<UIGrid>();
            if (m_grid == null)
            {
                m_grid = word.transform.parent.gameObject.AddComponent<UIGrid>();
            }
            SetCellSize(20f);
        }
        m_wordArray.Add(word);
    }

    /// <summary>
    /// A gold word rises slowly at first, spaces icon and amount apart and fades out; its panel
    /// goes back to the mediator when the fade ends. Gold is the only kind of word this moves.
    /// </summary>
    public void GetGoldItem(FlyWordType type = FlyWordType.GoldItem)
    {
        m_factor = 6f;
        m_speed = 5f;
        SetCellSize(36f);
        while (m_alphaTweens.Count < m_wordArray.Count)
        {
            m_alphaTweens.Add(new UITweenControl<TweenAlpha>());
        }
        for (int i = 0; i < m_wordArray.Count; i++)
        {
            m_alphaTweens[i].Begin(m_wordArray[i], 1f, 0.1f, 0.4f, 0.8f);
        }
        // One hand-back once every part has faded.
        if (m_wordArray.Count > 0)
        {
            m_alphaTweens[0].SetFinishCallBack(OnGoldItemAlphaFinish);
        }
    }

    private void SetCellSize(float width, float height = 100f)
    {
        if (m_grid == null)
        {
            return;
        }
        m_grid.cellWidth = width;
        m_grid.cellHeight = height;
        m_grid.repositionNow = true;
        m_grid.Reposition();
    }

    private void OnGoldItemAlphaFinish()
    {
        m_bStart = false;
        for (int i = 0; i < m_wordArray.Count; i++)
        {
            m_wordArray[i].transform.localPosition = new Vector3(i * 20f, m_wordArray[i].transform.localPosition.y, m_wordArray[i].transform.localPosition.z);
            m_wordArray[i].transform.localScale = Vector3.one;
        }
        if (m_mediator != null)
        {
            m_mediator.RemoveItem(m_panel);
        }
    }
}
