// Stand-in for NGUI's UIButtonColor / UIButton / UIButtonScale / UIToggle / UIInput / UIPopupList / UIProgressBar / UIPlayTween: controls keep their state and run their EventDelegate lists.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    /// <summary>Colour while the pointer is over the button.</summary>
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);

    protected State mState = State.Normal;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    public virtual void SetState(State state, bool instant)
    {
        mState = state;
    }
}

public class UIButton : UIButtonColor
{
    static UIButton s_Current;

    [SerializeField] string mNormalSprite;
    [SerializeField] string mDisabledSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>Sprite shown in the Normal state; setting it shows it at once unless the button is disabled.</summary>
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            if (mState != State.Disabled) ShowSprite(value);
        }
    }

    public string disabledSprite
    {
        get { return mDisabledSprite; }
        set
        {
            mDisabledSprite = value;
            if (mState == State.Disabled) ShowSprite(value);
        }
    }

    void ShowSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return;
        foreach (UISprite sprite in GetComponents<UISprite>()) sprite.spriteName = name;
    }

    /// <summary>A disabled button ignores clicks and shows its Disabled state.</summary>
    public bool isEnabled
    {
        get { return enabled && mState != State.Disabled; }
        set
        {
            if (isEnabled == value) return;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        ShowSprite(state == State.Disabled && !string.IsNullOrEmpty(mDisabledSprite) ? mDisabledSprite : mNormalSprite);
    }

    /// <summary>A tap on the button (sent by the UI camera): runs onClick when the button is enabled.</summary>
    protected virtual void OnClick()
    {
        if (s_Current != null || !isEnabled) return;
        s_Current = this;
        try { EventDelegate.Execute(onClick); }
        finally { s_Current = null; }
    }
}

public class UIButtonScale : MonoBehaviour
{
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;
}

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> s_Active = new List<UIToggle>();

    /// <summary>Toggles of the same non-zero group are exclusive: turning one on turns the others off.</summary>
    public int group = 0;
    public bool startsActive = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else Set(value);
        }
    }

    void OnEnable() { if (!s_Active.Contains(this)) s_Active.Add(this); }
    void OnDisable() { s_Active.Remove(this); }

    void Start()
    {
        if (mStarted) return;
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive, false);
    }

    public void Set(bool state) { Set(state, true); }

    /// <summary>Sets the state; turning one on turns off the others of its group; notify runs onChange when the state changes.</summary>
    public void Set(bool state, bool notify)
    {
        if (!mStarted)
        {
            mStarted = true;
            mIsActive = !state;
        }
        if (state && group != 0)
        {
            foreach (UIToggle t in s_Active.ToArray())
            {
                if (t == null) { s_Active.Remove(t); continue; }
                if (t != this && t.group == group && t.mIsActive) t.Set(false, notify);
            }
        }
        if (mIsActive == state) return;
        mIsActive = state;
        if (notify) EventDelegate.Execute(onChange);
    }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public int characterLimit = 0;
    public Color defaultColor = new Color(0.7f, 0.7f, 0.7f);
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    string mValue = "";
    string mDefaultText = "";

    public string defaultText
    {
        get { return mDefaultText; }
        set { mDefaultText = value ?? ""; UpdateLabel(); }
    }

    /// <summary>The typed text (cut to characterLimit); the label shows it, or defaultText when empty.</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            mValue = v;
            UpdateLabel();
        }
    }

    void UpdateLabel()
    {
        if (label == null) return;
        label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }

    /// <summary>Runs onSubmit, as pressing Enter does.</summary>
    public void Submit()
    {
        EventDelegate.Execute(onSubmit);
    }
}

public class UIPopupList : MonoBehaviour
{
    readonly List<string> mItems = new List<string>();
    readonly List<object> mItemData = new List<object>();
    string mSelectedItem;

    /// <summary>Selects the item shown in the list's label.</summary>
    public void Set(string value, bool notify = true)
    {
        mSelectedItem = value;
    }

    public void Clear()
    {
        mItems.Clear();
        mItemData.Clear();
    }

    public void AddItem(string text, object data)
    {
        mItems.Add(text);
        mItemData.Add(data);
    }
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = value; }
    }
}

public class UIPlayTween : MonoBehaviour
{
    /// <summary>The object whose tweens play; this one when unset.</summary>
    [System.NonSerialized] public GameObject tweenTarget;

    /// <summary>Plays the target's tweens forward or in reverse from their start.</summary>
    public void Play(bool forward)
    {
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        foreach (UITweener tw in go.GetComponents<UITweener>())
        {
            if (forward) tw.PlayForward();
            else tw.PlayReverse();
            tw.ResetToBeginning();
        }
    }
}
