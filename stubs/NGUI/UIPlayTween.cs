// Stand-in for NGUI's UIPlayTween: plays the tweens of its target and raises onFinished when all have ended.
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public bool resetOnPlay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private readonly List<UITweener> _tweens = new List<UITweener>();
    private bool _waiting;
    private int _playFrame;

    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        UITweener[] tweens = go.GetComponentsInChildren<UITweener>();
        _tweens.Clear();
        foreach (UITweener tw in tweens)
        {
            tw.Play(forward);
            if (resetOnPlay)
            {
                tw.ResetToBeginning();
            }
            _tweens.Add(tw);
        }
        _waiting = true;
        _playFrame = Time.frameCount;
    }

    // With no tweens (or all already done) onFinished comes on the next frame.
    void Update()
    {
        if (!_waiting || Time.frameCount <= _playFrame)
        {
            return;
        }
        foreach (UITweener tw in _tweens)
        {
            if (tw != null && tw.isPlaying)
            {
                return;
            }
        }
        _waiting = false;
        _tweens.Clear();
        EventDelegate.Execute(onFinished);
    }
}
