// Stand-in for NGUI's UIButton: enabled state and normal sprite (the host refuses presses on a disabled button).
using UnityEngine;

public class UIButton : MonoBehaviour
{
    [SerializeField]
    private bool _isEnabled = true;
    [SerializeField]
    private string _normalSprite;

    public bool isEnabled
    {
        get { return _isEnabled && enabled; }
        set { _isEnabled = value; }
    }

    public string normalSprite
    {
        get { return _normalSprite; }
        set
        {
            _normalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.spriteName = value;
            }
        }
    }
}
