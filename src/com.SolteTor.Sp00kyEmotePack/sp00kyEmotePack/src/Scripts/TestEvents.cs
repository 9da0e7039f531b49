/*
 * Turns an animated skeleton into a ragdoll and then breaks it apart. EnableRagdoll switches the
 * Animator off and starts a three-second countdown in FixedUpdate. When the countdown ends,
 * DisableRagdoll shrinks the listed joints' colliders, destroys the joints, and plays the explode
 * sound.
 */
using RoR2;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace sp00kyEmotes.Scripts
{
    public class TestEvents : MonoBehaviour
    {
        float timer = 3;
        [SerializeField]
        public List<CharacterJoint> CharacterJointColliders;
        bool startTimer;

        void FixedUpdate()
        {
            // Counts down only after EnableRagdoll has been called. DisableRagdoll fires once
            // because startTimer is then cleared, and timer is not reset for a second use.
            if (timer > 0 && startTimer)
                timer -= Time.fixedDeltaTime;

            if (timer <= 0 && startTimer)
            {
                DisableRagdoll();
                startTimer = false;
            }
        }

        public void DisableRagdoll()
        {
            foreach (CharacterJoint characterJoint in CharacterJointColliders)
            {
                // A capsule collider is checked before a sphere collider, so only one collider on
                // each joint's object is resized. Destroying the joint itself leaves the bodies
                // unconnected.
                if (characterJoint.gameObject.TryGetComponent<CapsuleCollider>(out var collider))
                {
                    collider.radius = .2f;
                }
                else if (characterJoint.gameObject.TryGetComponent<SphereCollider>(out var collider2))
                {
                    collider2.radius = .5f;
                }

                Destroy(characterJoint);
            } 

            Util.PlaySound("Play_Skeleton_explode", gameObject);
        }

        public void EnableRagdoll()
        {
            gameObject.GetComponent<Animator>().enabled = false;
            startTimer = true;
        }
    }
}
