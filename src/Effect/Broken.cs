/*
 * Plays a one-shot shatter effect: it tints the renderer's material, sets the particle start size,
 * replaces every emission burst with a single burst of count particles at time 0, then starts the
 * system.
 */
using UnityEngine;

namespace Assets.Game.Scripts.Effect
{
    [AddComponentMenu("Game/Effect/Broken")]
    public class Broken : MonoBehaviour
    {
        public ParticleSystem brokenParticleSystem;
        public Renderer brokenRenderer;

        public void Play(Color color, float size, int count)
        {
            ParticleSystem.MainModule mainModule = brokenParticleSystem.main;

            // Renderer.material gives this renderer its own material instance, so other objects
            // sharing the material are not tinted.
            brokenRenderer.material.SetColor("_Color", color);
            mainModule.startSize = size;

            // count is narrowed to short, so it must lie within 0 to 32767.
            brokenParticleSystem.emission.SetBursts(new ParticleSystem.Burst[] { new ParticleSystem.Burst(0, (short)count) });
            brokenParticleSystem.Play();
        }
    }
}
