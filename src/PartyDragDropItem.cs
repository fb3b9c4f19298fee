/*
 * Drags an item and fires up to three command bindings found among its children: one when a drag
 * starts, one when it ends, and one when it is dropped onto an object carrying
 * PartyDragDropSurface. Awake picks the bindings by their Path. StartDragging either uses the base
 * drag or, with cloneOnDrag set, spawns a copy from prefab, makes the copy the dragged object and
 * hands it the same bindings, so releasing the copy fires them.
 */
using UnityEngine;

public class PartyDragDropItem : UIDragDropItem
{
    public GameObject prefab = null;
    protected PartyOnUseCommandBinding DragDropStart;
    protected PartyOnUseCommandBinding DragDropEnd;
    protected PartyOnUseCommandBinding DragDropTrigged;

    /// <summary>
    /// Each binding is matched by exact Path; if two share a path the one found last is kept, and a
    /// path with no match leaves its field null, which every call site skips.
    /// </summary>
    void Awake()
    {
        PartyOnUseCommandBinding[] arrOnUse = GetComponentsInChildren<PartyOnUseCommandBinding>();
        for (int i = 0; i < arrOnUse.Length; ++i)
        {
            if (arrOnUse[i].Path == "DragDropStart")
            {
                DragDropStart = arrOnUse[i];
            }
            if (arrOnUse[i].Path == "DragDropEnd")
            {
                DragDropEnd = arrOnUse[i];
            }
            if (arrOnUse[i].Path == "DragDropTrigged")
            {
                DragDropTrigged = arrOnUse[i];
            }
        }
    }

    protected override void StartDragging()
    {
        if (DragDropStart != null)
        {
            DragDropStart.UseCommand();
        }
        if (cloneOnDrag)
        {
            var go = NGUITools.AddChild(transform.parent.gameObject, prefab);
            Vector3 pos = transform.localPosition;
            // The copy is placed 128 units below this item and given a fixed scale of 80 by 80.
            pos.y += -128;
            go.transform.localPosition = pos;
            go.transform.localRotation = transform.localRotation;
            go.transform.localScale = new Vector3(80f, 80f, 0f);
            UICamera.currentTouch.dragged = go;

            PartyDragDropItem partyItem = go.AddComponent<PartyDragDropItem>();
            partyItem.cloneOnDrag = true;
            partyItem.mDragging = true;
            partyItem.Start();
            partyItem.OnDragDropStart();
            // Assigned after AddComponent, so these replace whatever the copy found among its own
            // children.
            partyItem.DragDropStart = DragDropStart;
            partyItem.DragDropEnd = DragDropEnd;
            partyItem.DragDropTrigged = DragDropTrigged;
        }
        else
        {
            base.StartDragging();
        }
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        // Runs before the surface check, so the end command always fires before the drop command.
        OnDragDropEnd();

        if (surface != null)
        {
            PartyDragDropSurface dragsurface = surface.GetComponent<PartyDragDropSurface>();
            if (dragsurface != null)
            {
                if (DragDropTrigged != null)
                {
                    DragDropTrigged.UseCommand();
                }
            }
        }

        base.OnDragDropRelease(surface);
    }

    protected override void OnDragDropEnd()
    {
        if (DragDropEnd != null)
        {
            DragDropEnd.UseCommand();
        }
    }
}
