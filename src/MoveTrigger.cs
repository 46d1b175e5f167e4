/*
 * Lets the player drag this object with the left mouse button in the view of a camera found three
 * parents up, and hides the object when the drag ends. Update starts a coroutine when a press hits
 * this object's collider. The coroutine keeps the object under the cursor while the button is
 * held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;


[Hotfix]
[LuaCallCSharp]
public class MoveTrigger : MonoBehaviour {
    private Camera ThisCamera;
    Vector3 _vec3TargetScreenSpace;//摄像机屏幕坐标
    Vector3 _vec3TargetWorldSpace;//摄像机世界坐标
    Transform _trans;
    Vector3 _vec3MouseScreenSpace;//鼠标屏幕坐标
    Vector3 _vec3Offset;//偏移值
    bool _dragging;
    void Awake()
    {
        // The camera is taken from the great-grandparent transform.
        ThisCamera = transform.parent.parent.parent.camera;
        _trans = transform;
    }
    IEnumerator OnMouseDrag()
    {
        _vec3TargetScreenSpace = ThisCamera.WorldToScreenPoint(_trans.position);
        _vec3MouseScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _vec3TargetScreenSpace.z);
        // The offset keeps the grab point under the cursor instead of snapping the object's centre
        // to it. The object's screen depth is reused for every cursor point.
        _vec3Offset = _trans.position - ThisCamera.ScreenToWorldPoint(_vec3MouseScreenSpace);
        while(Input.GetMouseButton(0))
        {
            _vec3MouseScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _vec3TargetScreenSpace.z);
            _vec3TargetWorldSpace = ThisCamera.ScreenToWorldPoint(_vec3MouseScreenSpace) + _vec3Offset;
            _trans.position = _vec3TargetWorldSpace;
            yield return new WaitForFixedUpdate();
        }
        _dragging = false;
        // GetMouseButtonUp is only true during the frame of release, so the object is hidden only
        // when this check runs in that frame.
        if(Input.GetMouseButtonUp(0))
        {
            gameObject.SetActive(false);
        }
        yield break;
    }
    void Update()
    {
        // Starts one drag loop when the left button is pressed over this object while it is active.
        if(gameObject.activeSelf && !_dragging && Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            if(Physics.Raycast(ThisCamera.ScreenPointToRay(Input.mousePosition), out hit) && hit.transform == _trans)
            {
                _dragging = true;
                StartCoroutine(OnMouseDrag());
            }
        }
    }
    /// <summary>
    /// Deactivation stops the coroutine, so the flag is reset here to allow a new drag once the
    /// object is enabled again.
    /// </summary>
    void OnDisable()
    {
        _dragging = false;
    }
}
