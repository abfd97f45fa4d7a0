/*
 * Plays one-shot sounds through a single AudioSource added in Awake and ignores null clips.
 * Because the source is shared, the pitch set by one play applies to that source, and StopEF stops
 * every sound still playing on it.
 */
using UnityEngine;

namespace ELROREL.Audio
{
    public class SoundManager : MonoBehaviour
    {
        private AudioSource _audioSource;

        void Awake()
        {
            _audioSource = gameObject.AddComponent<AudioSource>();
        }

        public void PlayEF(AudioClip clip, float pitch = 1f)
        {
            if (clip == null)
            {
                return;
            }
            _audioSource.pitch = pitch;
            _audioSource.PlayOneShot(clip);
        }

        public void StopEF()
        {
            _audioSource.Stop();
        }
    }
}
