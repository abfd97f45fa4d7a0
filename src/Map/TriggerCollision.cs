using UnityEngine;
using ELROREL.Core;
using Assets.Game.Scripts.Player;

namespace Assets.Game.Scripts.Map
{
    /// <summary>
    /// On a boundary trigger: a car crossing it gets the boundary's effect and sound.
    /// </summary>
    [AddComponentMenu("Game/Map/TriggerCollision")]
    public class TriggerCollision : MonoBehaviour
    {
        public GameObject prefab_Effect;
        public AudioClip sound_Effect;

        public void CreateEffect(Controller controller)
        {
            Instantiate(prefab_Effect, controller.myTransform.position, Quaternion.identity);
            gbb.GetSoundManager.PlayEF(sound_Effect);
        }
    }
}
