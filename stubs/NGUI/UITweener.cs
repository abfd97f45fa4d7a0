// Stand-in for NGUI's UITweener and TweenPosition: linear tweens driven from Update in unscaled time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    private float _factor;
    private bool _forward = true;
    private bool _playing;

    public bool isPlaying
    {
        get { return _playing; }
    }

    public void Play(bool forward)
    {
        _forward = forward;
        _playing = true;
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
        // Always linear and in unscaled time; NGUI's tweener honours ignoreTimeScale, delay, its
        // animation curve and the Loop and PingPong styles.
        float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
        _factor = Mathf.Clamp01(_factor + (_forward ? step : -step));
        bool finished = _forward ? _factor >= 1f : _factor <= 0f;
        OnUpdate(_factor, finished);
        if (finished)
        {
            _playing = false;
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
