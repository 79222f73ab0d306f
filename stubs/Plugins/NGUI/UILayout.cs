// Stand-in for NGUI: grids, tables, scroll views, centring on a child and the panel spring.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;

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

    /// <summary>The children in order (active ones only when hideInactive).</summary>
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
        {
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }

    /// <summary>Puts the children on cells from the top left, maxPerLine to a line (0: one line).</summary>
    public virtual void Reposition()
    {
        mReposition = false;
        int x = 0, y = 0;
        foreach (Transform t in GetChildList())
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }

    protected virtual void Start()
    {
        Reposition();
        enabled = false;
    }

    protected virtual void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }
}

public class UITable : UIWidgetContainer
{
    public enum Direction { Down, Up }

    public int columns;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;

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

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
        {
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }

    /// <summary>Stacks the children in order by their widget sizes, in rows of columns (0: one column).</summary>
    public virtual void Reposition()
    {
        mReposition = false;
        float sign = direction == Direction.Down ? -1f : 1f;
        float x = 0f, y = 0f, rowHeight = 0f;
        int col = 0;
        foreach (Transform t in GetChildList())
        {
            UIWidget w = t.GetComponent<UIWidget>() ?? t.GetComponentInChildren<UIWidget>();
            float width = w != null ? w.width : 0f, height = w != null ? w.height : 0f;
            t.localPosition = new Vector3(x + padding.x, y + sign * padding.y, t.localPosition.z);
            rowHeight = Mathf.Max(rowHeight, height + 2f * padding.y);
            if (columns > 0 && ++col < columns)
            {
                x += width + 2f * padding.x;
                continue;
            }
            col = 0;
            x = 0f;
            y += sign * rowHeight;
            rowHeight = 0f;
        }
    }

    protected virtual void Start()
    {
        Reposition();
        enabled = false;
    }

    protected virtual void LateUpdate()
    {
        if (mReposition) Reposition();
        enabled = false;
    }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public UICenterOnChild centerOnChild;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;
    public OnCenterCallback onCenter;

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
    public void Recenter()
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

    /// <summary>Springs the scroll view's panel so the target sits at its centre; sets centeredObject and
    /// calls onCenter.</summary>
    public void CenterOn(Transform target)
    {
        if (target != null && FindScrollView())
        {
            Transform panelTrans = mScrollView.transform;
            mCenteredObject = target.gameObject;
            Vector3 cp = panelTrans.InverseTransformPoint(target.position);
            Vector3 cc = panelTrans.InverseTransformPoint(panelTrans.position);
            Vector3 offset = cp - cc;
            if (!mScrollView.canMoveHorizontally) offset.x = 0f;
            if (!mScrollView.canMoveVertically) offset.y = 0f;
            offset.z = 0f;
            SpringPanel.Begin(mScrollView.gameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
        }
        else
        {
            mCenteredObject = null;
        }
        onCenter?.Invoke(mCenteredObject);
    }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public static SpringPanel current;

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    /// <summary>Moves the object's local position towards pos (unscaled time) and then calls onFinished.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    private void Update()
    {
        float dt = Mathf.Min(Time.unscaledDeltaTime, 1f);
        float factor = 1f - (float)Math.Pow(1f - Mathf.Min(0.001f * strength, 1f), Mathf.RoundToInt(dt * 1000f));
        Vector3 after = Vector3.Lerp(transform.localPosition, target, factor);
        bool done = Vector3.Distance(after, target) < 0.1f;
        transform.localPosition = done ? target : after;
        if (!done) return;
        enabled = false;
        if (onFinished == null) return;
        current = this;
        try
        {
            onFinished();
        }
        finally
        {
            current = null;
        }
    }
}
