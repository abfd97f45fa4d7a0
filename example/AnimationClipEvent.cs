// The event an animation clip carries in Unity: once its state has played for `time` seconds, the Animator
// sends `functionName` to its GameObject (set up when the copy wakes, since clips are not copied).
using UnityEngine;

namespace Example
{
    public class AnimationClipEvent : MonoBehaviour
    {
        public string stateName;
        public float time;
        public string functionName;

        private void Awake()
        {
            GetComponent<Animator>().AddEvent(stateName, time, functionName);
        }
    }
}
