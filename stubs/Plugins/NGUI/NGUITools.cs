// Stand-in for NGUI: NGUITools helpers and UI2DSpriteAnimation.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent with local position zero, rotation identity and
    /// scale one; the prefab's layer is kept.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = parent != null ? UnityEngine.Object.Instantiate(prefab, parent.transform) : UnityEngine.Object.Instantiate(prefab);
        if (go == null || parent == null) return go;
        Transform t = go.transform;
        if (t.parent != parent.transform) t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        return go;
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

    /// <summary>The active children in order (UIGrid's and UITable's child list).</summary>
    internal static List<Transform> ActiveChildren(Transform parent)
    {
        var list = new List<Transform>();
        foreach (Transform t in parent)
        {
            if (t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }
}

public class UI2DSpriteAnimation : MonoBehaviour
{
    [SerializeField] protected int framerate = 20;
    public bool loop = true;
    public Sprite[] frames;

    [NonSerialized] protected int frameIndex;
    [NonSerialized] private float mUpdate;

    /// <summary>True while enabled: stops after the last frame unless it loops.</summary>
    public bool isPlaying { get { return enabled; } }

    public void Play()
    {
        enabled = true;
        UpdateSprite();
    }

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
        if (mUpdate >= Time.unscaledTime) return;
        if (!loop && frameIndex + 1 >= frames.Length)
        {
            enabled = false;
            return;
        }
        frameIndex = (frameIndex + 1) % frames.Length;
        UpdateSprite();
    }

    private void UpdateSprite()
    {
        if (frames == null || frames.Length == 0) return;
        frameIndex = Math.Min(frameIndex, frames.Length - 1);
        mUpdate = Time.unscaledTime + 1f / framerate;
        UI2DSprite ui = GetComponent<UI2DSprite>();
        if (ui != null) ui.sprite2D = frames[frameIndex];
    }
}
