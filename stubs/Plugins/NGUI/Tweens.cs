// Stand-in for NGUI's UITweener and the tweens the game uses (TweenAlpha, TweenScale, TweenPosition, TweenColor, TweenWidth): values move from -> to over time in Update and onFinished runs at the end.
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

/// <summary>
/// Plays once, linearly, in real (unscaled) time: after `delay` the factor moves 0 -> 1 (or 1 -> 0 in reverse)
/// over `duration` seconds; at the end the tween disables itself and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted = false;
    bool mFinishing = false;
    float mStartTime = 0f;
    float mSign = 1f;
    float mFactor = 0f;

    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    public AnimationOrTween.Direction direction
    {
        get { return mSign < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
    }

    protected virtual void Update()
    {
        float delta = Time.unscaledDeltaTime;
        float time = Time.unscaledTime;

        if (!mStarted)
        {
            delta = 0f;
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;

        mFactor += (duration <= 0f) ? mSign : mSign * delta / duration;

        if (duration <= 0f || mFactor > 1f || mFactor < 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (!mFinishing)
            {
                mFinishing = true;
                try { EventDelegate.Execute(onFinished); }
                finally { mFinishing = false; }
            }
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    /// <summary>Applies the value at this point (0..1) of the tween.</summary>
    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    public void PlayForward() { Play(1f); }
    public void PlayReverse() { Play(-1f); }

    /// <summary>Starts (enables) the tween in the given direction; a stopped tween counts its delay again.</summary>
    void Play(float sign)
    {
        mSign = sign;
        if (!enabled)
        {
            enabled = true;
            mStarted = false;
        }
        Update();
    }

    /// <summary>Goes back to the start of the current direction; the delay counts again.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = (mSign < 0f) ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del) { SetOnFinished(new EventDelegate(del)); }
    public void SetOnFinished(EventDelegate del) { onFinished.Clear(); EventDelegate.Add(onFinished, del); }
    public void AddOnFinished(EventDelegate.Callback del) { AddOnFinished(new EventDelegate(del)); }
    public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }
    public void RemoveOnFinished(EventDelegate del) { EventDelegate.Remove(onFinished, del); }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    float mAlpha = 1f;

    /// <summary>Alpha of the widget or panel on this object.</summary>
    public float value
    {
        get
        {
            UIRect rect = Rect();
            return rect != null ? rect.alpha : mAlpha;
        }
        set
        {
            mAlpha = value;
            UIRect rect = Rect();
            if (rect != null) rect.alpha = value;
        }
    }

    UIRect Rect()
    {
        UIRect[] rects = GetComponents<UIRect>();
        return rects.Length > 0 ? rects[0] : null;
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        foreach (UIWidget w in GetComponents<UIWidget>()) w.color = Color.Lerp(from, to, factor);
    }
}

public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        foreach (UIWidget w in GetComponents<UIWidget>()) w.width = Mathf.RoundToInt(from * (1f - factor) + to * factor);
    }
}
