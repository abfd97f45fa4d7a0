// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite): they keep their values, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField]
    private Color _color = Color.white;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public float alpha
    {
        get { return _color.a; }
        set
        {
            Color c = _color;
            c.a = value;
            _color = c;
        }
    }

    public Vector3 worldCenter
    {
        get { return transform.position; }
    }

    /// <summary>
    /// Empty here; NGUI snaps the widget's position and size to whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    [SerializeField]
    private string _text = "";

    public string text
    {
        get { return _text; }
        set { _text = value ?? ""; }
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
}
