// Stand-in for NGUI's UIInput: a text value; Submit() (the host's `input NAME TEXT`) raises onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    [SerializeField]
    private string _value = "";

    public string value
    {
        get { return _value; }
        set { _value = value ?? ""; }
    }

    public void Submit()
    {
        if (current == null)
        {
            current = this;
            EventDelegate.Execute(onSubmit);
            current = null;
        }
    }
}
