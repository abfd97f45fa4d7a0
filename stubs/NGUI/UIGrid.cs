// Stand-in for NGUI's UIGrid: lays its children out in cells, in sibling order.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public bool repositionNow;

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform myTransform = transform;
        for (int i = 0; i < myTransform.childCount; i++)
        {
            Transform t = myTransform.GetChild(i);
            if (t.gameObject.activeSelf)
            {
                list.Add(t);
            }
        }
        return list;
    }

    public bool RemoveChild(Transform t)
    {
        List<Transform> list = GetChildList();
        if (list.Remove(t))
        {
            resetPosition(list);
            return true;
        }
        return false;
    }

    public void Reposition()
    {
        resetPosition(GetChildList());
    }

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    private void resetPosition(List<Transform> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // A single row only; NGUI's grid also wraps by maxPerLine, steps down by cellHeight
            // and can sort.
            list[i].localPosition = new Vector3(cellWidth * i, 0f, list[i].localPosition.z);
        }
    }
}
