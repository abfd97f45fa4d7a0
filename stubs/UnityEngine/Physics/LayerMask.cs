// Stand-in for Unity's LayerMask (builtin layer names; other names get stable indices from 8 up).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> _Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        private static int _NextLayer = 8;

        [SerializeField] private int _mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask._mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask._mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int layer;
            // Unity returns -1 for a name not defined as a layer. Here each new name takes the
            // next index from 8 up, and -1 comes back only once 31 is taken.
            if (!_Layers.TryGetValue(layerName, out layer))
            {
                if (_NextLayer > 31)
                {
                    return -1;
                }
                layer = _NextLayer++;
                _Layers[layerName] = layer;
            }
            return layer;
        }
    }
}
