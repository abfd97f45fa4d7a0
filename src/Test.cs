/*
 * Logs when Unity calls Awake and then Start on this object.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    private void Awake()
    {
        Debug.Log("[Test]: Awake");
    }

    private void Start()
    {
        Debug.Log("[Test]: Start");
    }
}
