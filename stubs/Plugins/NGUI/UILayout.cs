// Stand-in for NGUI: grids, tables, scroll views, centring on a child and the panel spring.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    /// <summary>The active children in order.</summary>
    public List<Transform> GetChildList() { return NGUITools.ActiveChildren(transform); }

    /// <summary>Puts the children on cells from the top left, maxPerLine to a line (0: one line).</summary>
    public void Reposition()
    {
        int x = 0, y = 0;
        foreach (Transform t in GetChildList())
        {
            // Children always fill rows from the top left in this stub, unlike NGUI's UIGrid,
            // which also offers vertical arrangement, sorting and a pivot.
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }

    private void Start()
    {
        Reposition();
        enabled = false;
    }
}

public class UITable : MonoBehaviour
{
    [NonSerialized] private bool mReposition;

    public bool repositionNow
    {
        set
        {
            if (!value) return;
            mReposition = true;
            enabled = true;
        }
    }

    /// <summary>The active children in order.</summary>
    public List<Transform> GetChildList() { return NGUITools.ActiveChildren(transform); }

    /// <summary>Stacks the children downwards in order by their widget heights.</summary>
    public void Reposition()
    {
        mReposition = false;
        float y = 0f;
        foreach (Transform t in GetChildList())
        {
            UIWidget w = t.GetComponent<UIWidget>() ?? t.GetComponentInChildren<UIWidget>();
            t.localPosition = new Vector3(0f, y, t.localPosition.z);
            // Each child advances by one widget's height, with no columns or padding, in this
            // stub, unlike NGUI's UITable, which measures each child's full bounds and supports
            // columns and padding.
            y -= w != null ? w.height : 0f;
        }
    }

    private void Start()
    {
        Reposition();
        enabled = false;
    }

    private void LateUpdate()
    {
        if (mReposition) Reposition();
        enabled = false;
    }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// NGUI's UIScrollView also has Unrestricted and Custom movements; this stub has only these
    /// two, and has no dragging.
    /// </summary>
    public enum Movement { Horizontal, Vertical }

    public Movement movement = Movement.Horizontal;
    public UICenterOnChild centerOnChild;

    public bool canMoveHorizontally { get { return movement == Movement.Horizontal; } }

    public bool canMoveVertically { get { return movement == Movement.Vertical; } }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;

    [NonSerialized] private UIScrollView mScrollView;
    [NonSerialized] private GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    private void Start() { Recenter(); }

    private void OnEnable()
    {
        if (mScrollView == null) return;
        mScrollView.centerOnChild = this;
        Recenter();
    }

    private void OnDisable()
    {
        if (mScrollView != null && mScrollView.centerOnChild == this) mScrollView.centerOnChild = null;
    }

    private bool FindScrollView()
    {
        if (mScrollView == null)
        {
            mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (mScrollView == null) return false;
        }
        mScrollView.centerOnChild = this;
        return true;
    }

    /// <summary>Centres on the active child nearest to the panel's centre.</summary>
    private void Recenter()
    {
        if (!FindScrollView()) return;
        Vector3 center = mScrollView.transform.position;
        Transform closest = null;
        float best = float.MaxValue;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeInHierarchy) continue;
            float d = Vector3.Distance(t.position, center);
            if (d < best)
            {
                best = d;
                closest = t;
            }
        }
        CenterOn(closest);
    }

    /// <summary>Springs the scroll view's panel so the target sits at its centre and sets centeredObject.</summary>
    public void CenterOn(Transform target)
    {
        if (target == null || !FindScrollView())
        {
            mCenteredObject = null;
            return;
        }
        Transform panelTrans = mScrollView.transform;
        mCenteredObject = target.gameObject;
        Vector3 cp = panelTrans.InverseTransformPoint(target.position);
        Vector3 cc = panelTrans.InverseTransformPoint(panelTrans.position);
        Vector3 offset = cp - cc;
        if (!mScrollView.canMoveHorizontally) offset.x = 0f;
        if (!mScrollView.canMoveVertically) offset.y = 0f;
        offset.z = 0f;
        SpringPanel.Begin(mScrollView.gameObject, panelTrans.localPosition - offset, springStrength);
    }
}

public class SpringPanel : MonoBehaviour
{
    [NonSerialized] private Vector3 target;
    [NonSerialized] private float strength;

    /// <summary>Moves the object's local position towards pos on the unscaled clock.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    private void Update()
    {
        float dt = Mathf.Min(Time.unscaledDeltaTime, 1f);
        float factor = 1f - (float)Math.Pow(1f - Mathf.Min(0.001f * strength, 1f), Mathf.RoundToInt(dt * 1000f));
        Vector3 after = Vector3.Lerp(transform.localPosition, target, factor);
        bool done = Vector3.Distance(after, target) < 0.1f;
        // Only the local position moves in this stub, unlike NGUI's SpringPanel, which also shifts
        // the panel's clipOffset by the same step so the visible area stays put, and runs
        // onFinished.
        transform.localPosition = done ? target : after;
        if (done) enabled = false;
    }
}
