// Stand-in for the NGUI plug-in: the UI root, camera and layout parts (UIRoot, UICamera, UIAnchor, UIStretch, UIDraggableCamera) and UIDragDropItem.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    /// <summary>
    /// The UI is laid out for this screen height whatever the real one is.
    /// </summary>
    public int manualHeight = 720;

    public float pixelSizeAdjustment
    {
        get { return Screen.height > 0 ? (float)manualHeight / Screen.height : 1f; }
    }

    void OnEnable()
    {
        list.RemoveAll(root => root == null);
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }
}

/// <summary>
/// Touches are given by the host as messages (OnClick, OnPress...), so the camera only holds its
/// settings and the state of the one touch.
/// </summary>
public class UICamera : MonoBehaviour
{
    public enum EventType
    {
        World_3D,
        UI_3D,
        World_2D,
        UI_2D,
    }

    public enum ControlScheme
    {
        Mouse,
        Touch,
        Controller,
    }

    public class MouseOrTouch
    {
        public GameObject dragged;
    }

    public static GameObject genericEventHandler;
    public static GameObject hoveredObject;
    public static ControlScheme currentScheme = ControlScheme.Touch;
    public static MouseOrTouch currentTouch = new MouseOrTouch();

    public EventType eventType = EventType.UI_3D;
}

public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
}

public class UIStretch : MonoBehaviour
{
    public Camera uiCamera;
}

public class UIDraggableCamera : MonoBehaviour
{
    public Transform rootForBounds;
}

/// <summary>
/// Dragged by the OnDragStart, OnDrag and OnDragEnd messages, which act on the object that the
/// touch drags (a clone made for the drag, which goes away when released on UICamera.hoveredObject).
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
    public bool cloneOnDrag;

    protected bool mDragging;

    /// <summary>
    /// Nothing to prepare here; a subclass may.
    /// </summary>
    protected virtual void Start()
    {
    }

    void OnDragStart()
    {
        if (enabled && !mDragging)
        {
            UICamera.currentTouch.dragged = gameObject;
            StartDragging();
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (UICamera.currentTouch.dragged == gameObject)
        {
            transform.localPosition += new Vector3(delta.x, delta.y, 0f);
        }
    }

    void OnDragEnd()
    {
        if (UICamera.currentTouch.dragged == gameObject)
        {
            UICamera.currentTouch.dragged = null;
            OnDragDropRelease(UICamera.hoveredObject);
        }
    }

    protected virtual void StartDragging()
    {
        OnDragDropStart();
    }

    protected virtual void OnDragDropStart()
    {
        mDragging = true;
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        mDragging = false;
        if (cloneOnDrag)
        {
            Destroy(gameObject);
        }
    }

    protected virtual void OnDragDropEnd()
    {
    }
}
