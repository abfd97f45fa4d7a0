// Stand-in for NGUI's UIEventListener: raises its delegates on the OnPress/OnClick/OnDragOver/OnDragOut messages.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    /// <summary>
    /// Only four delegates here; NGUI's listener also offers hover, select, drag, scroll and key
    /// callbacks.
    /// </summary>
    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VoidDelegate onDragOver;
    public VoidDelegate onDragOut;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    // A disabled UIButton has its collider off in NGUI, so it gets no events.
    private bool isInteractive()
    {
        UIButton button = GetComponent<UIButton>();
        return button == null || button.isEnabled;
    }

    private void OnPress(bool isPressed)
    {
        if (onPress != null && isInteractive())
        {
            onPress(gameObject, isPressed);
        }
    }

    private void OnClick()
    {
        if (onClick != null && isInteractive())
        {
            onClick(gameObject);
        }
    }

    private void OnDragOver()
    {
        if (onDragOver != null && isInteractive())
        {
            onDragOver(gameObject);
        }
    }

    private void OnDragOut()
    {
        if (onDragOut != null && isInteractive())
        {
            onDragOut(gameObject);
        }
    }
}
