// Stand-in for NGUI: NGUITools helpers and UI2DSpriteAnimation.
using System;
using UnityEngine;

public static class NGUITools
{
    /// <summary>A new empty child with local position zero, rotation identity and scale one.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject();
        if (parent != null)
        {
            Place(go, parent);
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>Instantiates the prefab under the parent with local position zero, rotation identity and
    /// scale one; the prefab's layer is kept.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = parent != null ? UnityEngine.Object.Instantiate(prefab, parent.transform) : UnityEngine.Object.Instantiate(prefab);
        if (go != null && parent != null) Place(go, parent);
        return go;
    }

    private static void Place(GameObject go, GameObject parent)
    {
        Transform t = go.transform;
        if (t.parent != parent.transform) t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    /// <summary>Unparents a GameObject (or a Transform's object) at once and destroys it at the end of the frame.</summary>
    public static void Destroy(UnityEngine.Object obj)
    {
        if (!obj) return;
        GameObject go = obj as GameObject ?? (obj as Transform)?.gameObject;
        if (go != null)
        {
            go.transform.parent = null;
            UnityEngine.Object.Destroy(go);
        }
        else
        {
            UnityEngine.Object.Destroy(obj);
        }
    }

    /// <summary>Activates or deactivates; activating an object whose children are all inactive activates
    /// them too (NGUI's compatibility rule).</summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (!go) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    private static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf) return;
        }
        foreach (Transform child in t) Activate(child);
    }

    /// <summary>The component on the object or its nearest ancestor that has one (inactive ones too).</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T comp = t.gameObject.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}

public class UI2DSpriteAnimation : MonoBehaviour
{
    [SerializeField] protected int framerate = 20;
    public bool ignoreTimeScale = true;
    public bool loop = true;
    public Sprite[] frames;

    [NonSerialized] protected int frameIndex;
    [NonSerialized] private float mUpdate;

    /// <summary>True while enabled: stops after the last frame unless it loops.</summary>
    public bool isPlaying { get { return enabled; } }

    public int framesPerSecond
    {
        get { return framerate; }
        set { framerate = value; }
    }

    public void Play()
    {
        enabled = true;
        UpdateSprite();
    }

    public void Pause() { enabled = false; }

    public void ResetToBeginning()
    {
        frameIndex = 0;
        UpdateSprite();
    }

    private void Start() { Play(); }

    private void Update()
    {
        if (frames == null || frames.Length == 0)
        {
            enabled = false;
            return;
        }
        if (framerate == 0) return;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (mUpdate >= time) return;
        mUpdate = time;
        int next = framerate > 0 ? frameIndex + 1 : frameIndex - 1;
        if (!loop && (next < 0 || next >= frames.Length))
        {
            enabled = false;
            return;
        }
        frameIndex = (next % frames.Length + frames.Length) % frames.Length;
        UpdateSprite();
    }

    private void UpdateSprite()
    {
        if (frames == null || frames.Length == 0) return;
        frameIndex = Math.Min(frameIndex, frames.Length - 1);
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (framerate != 0) mUpdate = time + Mathf.Abs(1f / framerate);
        UI2DSprite ui = GetComponent<UI2DSprite>();
        if (ui != null)
        {
            ui.sprite2D = frames[frameIndex];
            return;
        }
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null) sr.sprite = frames[frameIndex];
    }
}
