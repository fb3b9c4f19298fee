/*
 * Scrolls a row of ScrollingObj sideways by moving only the lead object; in Start every other
 * object is parented to the lead and offset by its width times its index, on the side opposite the
 * scroll direction. Update moves the lead by speed times frame time, and once the travelled
 * distance passes the lead's width, ChangeLeadObj makes the next object the lead, reparents the
 * rest under it and moves the old lead to the back of the row. Objs must not be empty.
 */
using UnityEngine;

public class ScrollingObjRoot : MonoBehaviour
{
    public float ScrollingSpeed = 1f;

    public HorizontalScrollOption Direction = HorizontalScrollOption.Right;

    public ScrollingObj[] Objs;

    private int _leadIdx;

    private float _distance;

    private Transform _cachedTransform;

    private ScrollingObj LastObj
    {
        get { return PreviousObj(_leadIdx); }
    }

    private ScrollingObj PreviousObj(int idx)
    {
        // Adding Length keeps the index positive; with 3 objects, index 0 gives 2.
        return Objs[(idx + Objs.Length - 1) % Objs.Length];
    }

    private ScrollingObj NextObj(int idx)
    {
        return Objs[(idx + 1) % Objs.Length];
    }

    private ScrollingObj LeadObj
    {
        get
        {
            return Objs[_leadIdx];
        }
    }

    private void ChangeLeadObj()
    {
        int idx = _leadIdx;
        int nextIdx = (_leadIdx + 1) % Objs.Length;

        // Moves the Length-1 objects after the lead back under the root; setting Transform.parent
        // keeps their world positions.
        for (int i = 0; i < Objs.Length - 1; i++)
        {
            NextObj(idx).CachedTransform.parent = _cachedTransform;
            idx = (idx + 1) % Objs.Length;
        }

        idx = nextIdx;

        // Finish previous swap operations;
        ScrollingObj tmp = Objs[nextIdx];

        // Create idle swap operations.
        for (int i = 1; i < Objs.Length; i++)
        {
            // Starting after the new lead, this walks every other object and ends with the old
            // lead; with 3 objects and lead 0, it moves 2 and then 0 under object 1.
            NextObj(idx).CachedTransform.parent = tmp.CachedTransform;
            NextObj(idx).CachedTransform.localScale = Vector3.one;
            idx = (idx + 1) % Objs.Length;
        }

        // _leadIdx still points to the old lead, now a child of the new one, so this puts it at
        // the far end; width 100 and 3 objects scrolling Right give (-200, 0, 0).
        LeadObj.CachedTransform.localPosition = LeadObj.Width * (Objs.Length - 1) *
            (Direction == HorizontalScrollOption.Right ? Vector3.left : Vector3.right);

        _leadIdx = nextIdx;
    }

	// Use this for initialization
	void Awake ()
    {
        _cachedTransform = transform;
	}

    void Start()
    {
        _leadIdx = 0;
        // With width 100 and Direction Right, objects 1 and 2 sit at x = -100 and -200 under the
        // lead.
        for (int i = 1; i < Objs.Length; i++)
        {
            Objs[i].CachedTransform.parent = LeadObj.CachedTransform;
            Objs[i].CachedTransform.localPosition = Objs[i].Width * i *
                (Direction == HorizontalScrollOption.Right ? Vector3.left : Vector3.right);

            Objs[i].CachedTransform.localScale = Vector3.one;
        }
    }

	// Update is called once per frame
	void Update ()
    {
        // Scrolling current live objects.
        float dd = Time.deltaTime * ScrollingSpeed;

        _distance += dd;

        Vector3 pos = LeadObj.CachedTransform.localPosition; 
        
        pos.x += Direction == HorizontalScrollOption.Right ? dd : -dd;


        LeadObj.CachedTransform.localPosition = pos;


        // The rounded distance must exceed the width, so for a width of 100 the swap comes when it
        // rounds to 101; resetting to 0 discards the overshoot.
        if (Mathf.RoundToInt(_distance) > LeadObj.Width)
        {
            _distance = 0;
            ChangeLeadObj();
        }
	}
}
