// Stand-in for NGUI's UITweener and TweenPosition: linear tweens driven from Update (unscaled time when ignoreTimeScale).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public static UITweener current;

    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float _factor;
    private bool _forward = true;
    private bool _playing;
    private float _delayLeft;

    public bool isPlaying
    {
        get { return _playing; }
    }

    public void Play(bool forward)
    {
        _forward = forward;
        _playing = true;
        _delayLeft = delay;
    }

    public void ResetToBeginning()
    {
        _factor = _forward ? 0f : 1f;
        OnUpdate(_factor, false);
    }

    protected virtual void Update()
    {
        if (!_playing)
        {
            return;
        }
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (_delayLeft > 0f)
        {
            _delayLeft -= dt;
            if (_delayLeft > 0f)
            {
                return;
            }
            dt = -_delayLeft;
            _delayLeft = 0f;
        }
        float step = duration > 0f ? dt / duration : 1f;
        _factor = Mathf.Clamp01(_factor + (_forward ? step : -step));
        bool finished = _forward ? _factor >= 1f : _factor <= 0f;
        OnUpdate(_factor, finished);
        if (finished)
        {
            _playing = false;
            UITweener before = current;
            current = this;
            EventDelegate.Execute(onFinished);
            current = before;
        }
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set
        {
            if (worldSpace)
            {
                transform.position = value;
            }
            else
            {
                transform.localPosition = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }
}
