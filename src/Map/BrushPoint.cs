/*
 * Serializable spawn pose: a position and Euler angles, set in the Inspector.
 */
using System;
using UnityEngine;

namespace Assets.Game.Scripts.Map
{
    [Serializable]
    public class BrushPoint
    {
        public Vector3 position;
        public Vector3 eulerAngles;
    }
}
