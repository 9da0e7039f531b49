/*
 * Plays the serialized Wwise event when the object starts. If a stop event name is set, it also
 * plays that event when the object is destroyed, so the sound ends together with the object.
 */
using RoR2;
using UnityEngine;

namespace sp00kyEmotes.Scripts
{
    public class SpawnSound : MonoBehaviour
    {
        [SerializeField]
        string soundName;

        [SerializeField]
        string stopSound;

        void Start()
        {
            Util.PlaySound(soundName, gameObject);
        }

        void Update()
        {

        }

        void OnDestroy()
        {
            if (stopSound != null)
            Util.PlaySound(stopSound, gameObject);
        }

    }

}
