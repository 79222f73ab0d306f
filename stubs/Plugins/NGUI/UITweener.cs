// Stand-in for NGUI: UITweener and the alpha, position, scale, rotation and height tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    private static UITweener current;

    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [NonSerialized] protected float mFactor;

    /// <summary>Change of the factor per second.</summary>
    private float amountPerDelta { get { return duration == 0f ? 1000f : Mathf.Abs(1f / duration); } }

    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    private void Start() { Update(); }

    /// <summary>Advances on the unscaled frame clock; past its end the tween samples the end value,
    /// disables itself and runs onFinished (the delegates stay, but the one-shot ones).</summary>
    protected virtual void Update()
    {
        // Progress here is always linear and runs on unscaled time. This stub has no delay, style,
        // animation curve or ignoreTimeScale setting, all of which NGUI's tweens apply.
        mFactor += amountPerDelta * Time.unscaledDeltaTime;
        if (duration != 0f && mFactor <= 1f)
        {
            Sample(mFactor, false);
            return;
        }
        mFactor = Mathf.Clamp01(mFactor);
        Sample(mFactor, true);
        enabled = false;
        if (current == this) return;
        UITweener before = current;
        current = this;
        List<EventDelegate> finished = onFinished;
        onFinished = new List<EventDelegate>();
        EventDelegate.Execute(finished);
        foreach (EventDelegate ed in finished) if (!ed.oneShot) EventDelegate.Add(onFinished, ed);
        current = before;
    }

    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

    private void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

    public void PlayForward()
    {
        enabled = true;
        Update();
    }

    public void ResetToBeginning()
    {
        mFactor = 0f;
        Sample(mFactor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>The tween of that type on the object (added when missing), restarted forward, enabled.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        // Delegates already in onFinished stay here, unlike NGUI's Begin, which clears onFinished.
        // So delegates added before a restart still run when the restarted tween ends.
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.enabled = true;
        return comp;
    }

    protected static T Finish<T>(T comp, float duration) where T : UITweener
    {
        if (duration > 0f) return comp;
        comp.Sample(1f, true);
        comp.enabled = false;
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    /// <summary>Fades the alpha of the object's UIRect.</summary>
    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Only a UIRect is faded here; NGUI's TweenAlpha also falls back to a SpriteRenderer or to
        // the renderer's material.
        UIRect rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        UIRect rect = go.GetComponent<UIRect>();
        comp.from = rect != null ? rect.alpha : 1f;
        comp.to = alpha;
        return Finish(comp, duration);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        return Finish(comp, duration);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        return Finish(comp, duration);
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
    }
}

public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;
    public bool updateTable;

    /// <summary>Sets the widget's height; with updateTable the UITable above repositions on its next LateUpdate.</summary>
    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.height = Mathf.RoundToInt(from * (1f - factor) + to * factor);
        if (!updateTable) return;
        UITable table = NGUITools.FindInParents<UITable>(gameObject);
        if (table != null) table.repositionNow = true;
        else updateTable = false;
    }

    public static TweenHeight Begin(UIWidget widget, float duration, int height)
    {
        TweenHeight comp = Begin<TweenHeight>(widget.gameObject, duration);
        comp.from = widget.height;
        comp.to = height;
        return Finish(comp, duration);
    }
}
