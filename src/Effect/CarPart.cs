/*
 * Tints a car block by setting its renderer's own material instance color.
 */
using UnityEngine;

namespace Assets.Game.Scripts.Effect
{
    [AddComponentMenu("Game/Effect/CarPart")]
    public class CarPart : MonoBehaviour
    {
        public Renderer blockRenderer;

        public void SetColor(Color color)
        {
            blockRenderer.material.SetColor("_Color", color);
        }
    }
}
