// Stand-in for NGUI: UIRect, UIWidget and its label, sprite and texture kinds, UIPanel, UIDrawCall.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint(float relative)
        {
            this.relative = relative;
        }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }
    }

    public enum AnchorUpdate { OnUpdate, OnStart }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);
    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    public GameObject cachedGameObject { get { return gameObject; } }

    public Transform cachedTransform { get { return transform; } }

    public abstract float alpha { get; set; }

    /// <summary>Own alpha times the alpha of the nearest rect above.</summary>
    public float finalAlpha
    {
        get
        {
            Transform p = transform.parent;
            UIRect parentRect = p != null ? NGUITools.FindInParents<UIRect>(p.gameObject) : null;
            return alpha * (parentRect != null ? parentRect.finalAlpha : 1f);
        }
    }

    public bool isAnchored { get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; } }

    /// <summary>Anchors all four sides to the object (stretching over it unless offsets are set).</summary>
    public void SetAnchor(GameObject go)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
        ResetAnchors();
        UpdateAnchors();
    }

    /// <summary>
    /// This is empty in the stub; NGUI's ResetAnchors looks up and caches each anchor target's rect
    /// and camera.
    /// </summary>
    public void ResetAnchors()
    {
    }

    public void UpdateAnchors()
    {
        if (isAnchored) OnAnchor();
    }

    protected virtual void OnAnchor()
    {
    }

    protected virtual void Start()
    {
        if (updateAnchors == AnchorUpdate.OnStart) UpdateAnchors();
    }

    protected virtual void Update()
    {
        if (updateAnchors == AnchorUpdate.OnUpdate) UpdateAnchors();
    }
}

public class UIWidget : UIRect
{
    [HideInInspector] [SerializeField] protected Color mColor = Color.white;
    [HideInInspector] [SerializeField] protected int mWidth = 100;
    [HideInInspector] [SerializeField] protected int mHeight = 100;
    [HideInInspector] [SerializeField] protected int mDepth;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Math.Max(2, value); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Math.Max(2, value); }
    }

    /// <summary>Enabled, active and not faded out.</summary>
    public bool isVisible { get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; } }

    /// <summary>
    /// This does nothing in the stub, unlike NGUI, where it snaps the widget to whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
    }

    /// <summary>Lays the widget (centre pivot) between its anchored edges.</summary>
    protected override void OnAnchor()
    {
        Vector3 scale = transform.lossyScale;
        Vector3 pos = transform.position;
        float left = pos.x - mWidth * scale.x / 2f, right = pos.x + mWidth * scale.x / 2f;
        float bottom = pos.y - mHeight * scale.y / 2f, top = pos.y + mHeight * scale.y / 2f;
        left = Edge(leftAnchor, true, left, scale.x);
        right = Edge(rightAnchor, true, right, scale.x);
        bottom = Edge(bottomAnchor, false, bottom, scale.y);
        top = Edge(topAnchor, false, top, scale.y);
        transform.position = new Vector3((left + right) / 2f, (bottom + top) / 2f, pos.z);
        if (scale.x != 0f) width = Mathf.RoundToInt((right - left) / scale.x);
        if (scale.y != 0f) height = Mathf.RoundToInt((top - bottom) / scale.y);
    }

    private static float Edge(AnchorPoint anchor, bool horizontal, float current, float scale)
    {
        if (!anchor.target) return current;
        Transform t = anchor.target;
        UIWidget w = t.GetComponent<UIWidget>();
        Vector3 s = t.lossyScale;
        // Here a target without a UIWidget, a UIPanel included, counts as a screen-sized area
        // centred on its position and scaled by its lossy scale. NGUI instead uses a panel's or a
        // camera's sides, or just the position of a plain transform.
        float size = horizontal ? (w != null ? w.width * s.x : Screen.width * s.x) : (w != null ? w.height * s.y : Screen.height * s.y);
        float start = (horizontal ? t.position.x : t.position.y) - size / 2f;
        return start + anchor.relative * size + anchor.absolute * scale;
    }
}

public class UILabel : UIWidget
{
    [HideInInspector] [SerializeField] protected string mText = string.Empty;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }
}

public class UISprite : UIWidget
{
    [HideInInspector] [SerializeField] private string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}

public class UI2DSprite : UIWidget
{
    [HideInInspector] [SerializeField] private Sprite mSprite;

    public Sprite sprite2D
    {
        get { return mSprite; }
        set { mSprite = value; }
    }
}

public class UITexture : UIWidget
{
    [HideInInspector] [SerializeField] private Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}

public class UIPanel : UIRect
{
    [HideInInspector] [SerializeField] private float mAlpha = 1f;
    [HideInInspector] [SerializeField] private UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, SoftClip }
}
