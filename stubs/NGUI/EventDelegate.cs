// Stand-in for NGUI's EventDelegate: a parameterless callback kept in event lists.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private Callback _callback;

    public EventDelegate(Callback call)
    {
        _callback = call;
    }

    public bool Execute()
    {
        if (_callback == null)
        {
            return false;
        }
        _callback();
        return true;
    }

    /// <summary>
    /// No one-shot removal here; NGUI drops delegates marked oneShot after running them.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
            }
        }
    }
}
