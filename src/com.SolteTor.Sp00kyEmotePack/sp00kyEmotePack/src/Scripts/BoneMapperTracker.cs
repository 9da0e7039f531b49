/*
 * Keeps the list of bone mappers that are currently playing the spooky dance and applies one
 * shared animation speed to all of them. The plugin's animChanged handler adds and removes
 * mappers, and WwiseTest calls UpdateSpeed as the song plays. FixedUpdate reapplies the last speed
 * whenever the list has grown, so a dancer who joins late matches the others.
 */
using EmotesAPI;
using RoR2;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace sp00kyEmotes.Scripts
{
    public class BoneMapperTracker : MonoBehaviour
    {
        public float speedVar;
        public List<BoneMapper> boneMappers;
        int oldVal;
        public int curVal;

        void Start()
        {
            boneMappers = new List<BoneMapper>();
            speedVar = 1;
            oldVal = 0;
            curVal = 0;
        }

		void FixedUpdate()
        {
            curVal = boneMappers.Count;

            // Comparing against the count from the previous physics step means a removal followed
            // by an addition within the same step goes unnoticed.
            if (curVal != oldVal)
            {
                if (curVal > oldVal)
                {
                    foreach (BoneMapper current in boneMappers)
                    {
                        UpdateSpeed(speedVar);
                    }
                }
                oldVal = curVal;

            }
        }

        /// <summary>
        /// Drops every mapper whose current clip name differs from animName. The loop runs over a
        /// copy, so Remove can be called safely during it.
        /// </summary>
        public void CheckMappers(string animName)
        {
            foreach (BoneMapper current in boneMappers.ToArray())
            {
                if (current.currentClip.name != animName)
                    boneMappers.Remove(current);
            }
        }

        public void UpdateSpeed(float speed)
        {
            foreach (BoneMapper current in boneMappers)
            {
                current.SetAnimationSpeed(speed);
                // speedVar is written only inside the loop, so with an empty list the new speed is
                // not remembered.
                speedVar = speed;
            }
        }
    }
}
