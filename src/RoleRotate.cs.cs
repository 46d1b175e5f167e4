/*
 * Spins the object it is on around its y axis when the mouse is dragged over a collider on layer
 * 11, as seen through the second child camera of the "UiScene" object. Start looks up that camera
 * once; OnGUI casts a ray on each drag event. If the camera is not found, nothing ever turns.
 */
using UnityEngine;
using XLua;

[Hotfix(HotfixFlag.Stateless)]
[LuaCallCSharp(GenFlag.No)]
public class RoleRotate : MonoBehaviour {

    private bool bRotate;

    private Camera camera3;

    void Start()
    {
        bRotate = false;
        GameObject go = GameObject.Find("UiScene");
        if (go != null)
        {
            Transform child = go.transform.GetChild(1);
            if (child != null)
            {
                camera3 = child.camera;
            }
        }
    }

    public float speed = 60.0f;

	void Update ()
    {

    }


    void OnGUI()
    {
        if (camera3 != null)
        {
            if (Event.current.type == EventType.MouseDrag)
            {
                RaycastHit hit;
                Ray ray = camera3.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.transform.gameObject.layer == 11)
                    {
                        if(hit.collider != null)
                        {
                       
                            // The turn is the negative of the horizontal mouse motion times speed:
                            // a Mouse X of 0.5 at speed 60 turns the object by -30 around y.
                            transform.Rotate(new Vector3(0, -Input.GetAxis("Mouse X"), 0) * speed);
                        } 
                    }
                }
            }
        }
    }
}
