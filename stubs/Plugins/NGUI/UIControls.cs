// Stand-in for NGUI: buttons, toggles and progress bars.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Disabled }
}

public class UIButton : UIButtonColor
{
    private static UIButton current;

    public string pressedSprite;
    public Sprite hoverSprite2D;
    public Sprite disabledSprite2D;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [NonSerialized] private State mState = State.Normal;
    [NonSerialized] private bool initDone;
    [NonSerialized] private UISprite mSprite;
    [NonSerialized] private UI2DSprite mSprite2D;
    [NonSerialized] private string mNormalSprite;
    [NonSerialized] private Sprite mNormalSprite2D;

    /// <summary>False when the button or its collider is disabled; setting it switches the collider
    /// (or the button when it has none) and shows the disabled or normal sprite.</summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider c = GetComponent<Collider>();
            if (c == null)
            {
                enabled = value;
                return;
            }
            c.enabled = value;
            foreach (UIButton b in GetComponents<UIButton>()) b.SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public string normalSprite
    {
        get
        {
            Init();
            return mNormalSprite;
        }
        set
        {
            Init();
            mNormalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    public Sprite normalSprite2D
    {
        get
        {
            Init();
            return mNormalSprite2D;
        }
        set
        {
            Init();
            mNormalSprite2D = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    private void Init()
    {
        if (initDone) return;
        initDone = true;
        mSprite = GetComponent<UISprite>();
        mSprite2D = GetComponent<UI2DSprite>();
        if (mSprite != null) mNormalSprite = mSprite.spriteName;
        if (mSprite2D != null) mNormalSprite2D = mSprite2D.sprite2D;
    }

    private void Awake() { Init(); }

    private void OnEnable()
    {
        if (!isEnabled) SetState(State.Disabled, true);
    }

    /// <summary>What a click does (sent as the OnClick message): runs onClick when enabled.</summary>
    private void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
        }
    }

    /// <summary>
    /// The immediate argument is ignored and only the sprite changes in this stub; NGUI's
    /// UIButtonColor also tweens the widget's colour for each state, instantly when immediate is
    /// true.
    /// </summary>
    public void SetState(State state, bool immediate)
    {
        mState = state;
        Init();
        if (mSprite != null)
        {
            // A UISprite always shows the normal sprite here, even when disabled, unlike NGUI's
            // UIButton, which switches to its disabled, hover or pressed sprite for those states.
            SetSprite(mNormalSprite);
        }
        else if (mSprite2D != null)
        {
            SetSprite(state == State.Disabled && disabledSprite2D != null ? disabledSprite2D : mNormalSprite2D);
        }
    }

    private void SetSprite(string name)
    {
        if (mSprite != null && !string.IsNullOrEmpty(name)) mSprite.spriteName = name;
    }

    private void SetSprite(Sprite sprite)
    {
        if (mSprite2D != null && sprite != null) mSprite2D.sprite2D = sprite;
    }
}

public class UIToggle : MonoBehaviour
{
    private static UIToggle current;
    private static readonly List<UIToggle> list = new List<UIToggle>();

    /// <summary>Toggles sharing a non-zero group act as radio buttons: one is on, and a click cannot turn it off.</summary>
    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [NonSerialized] private bool mIsActive = true;
    [NonSerialized] private bool mStarted;

    /// <summary>The checked state; before Start it is startsActive.</summary>
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value) Set(value);
        }
    }

    public bool isChecked
    {
        get { return value; }
        set { this.value = value; }
    }

    private void OnEnable() { list.Add(this); }

    private void OnDisable() { list.Remove(this); }

    private void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    private void OnClick()
    {
        Collider c = GetComponent<Collider>();
        if (enabled && (c == null || c.enabled)) value = !value;
    }

    /// <summary>Sets the state; after Start a change runs onChange.</summary>
    private void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            return;
        }
        if (mIsActive == state) return;
        if (state && group != 0)
        {
            foreach (UIToggle other in list.ToArray())
            {
                if (other != this && other.group == group) other.Set(false);
            }
        }
        // Only the flag changes in this stub, unlike NGUI's UIToggle, which also shows or hides
        // its activeSprite and plays its activeAnimation.
        mIsActive = state;
        if (current != null) return;
        current = this;
        try
        {
            EventDelegate.Execute(onChange);
        }
        finally
        {
            current = null;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    [HideInInspector] [SerializeField] protected UIWidget mFG;
    [HideInInspector] [SerializeField] protected float mValue = 1f;

    public UIWidget foregroundWidget
    {
        get { return mFG; }
        set { mFG = value; }
    }

    /// <summary>0..1.</summary>
    public float value
    {
        get { return mValue; }
        // This stub only stores the clamped value, unlike NGUI's UIProgressBar, which also redraws
        // the foreground widget and runs onChange when the value changes.
        set { mValue = Mathf.Clamp01(value); }
    }
}
