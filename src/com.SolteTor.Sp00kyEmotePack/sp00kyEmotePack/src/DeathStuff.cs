/*
 * Handles the "ImDead" emote for one character. It records the model's invisibility count at
 * start, can hide the model, and on the server can spawn one networked skeleton prop in front of
 * it. It puts the model's visibility back when the component is removed. The plugin's animChanged
 * handler adds this component when ImDead starts, and when another animation starts it calls
 * Makevisible and then destroys the component.
 */
using EmotesAPI;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace sp00kyEmotes
{
    
    public class DeadComp : MonoBehaviour
    {
        public BoneMapper boneMapper;
        GameObject deadSkele;
        CharacterModel characterModel;

        int originalInvCount;
        bool spawned;

        void Start()
        {
            boneMapper = GetComponent<BoneMapper>();
            characterModel = boneMapper.model.gameObject.GetComponent<CharacterModel>();
            // Saved so that Makevisible restores the count to what it was, rather than to zero, if
            // something else had already hidden the model.
            originalInvCount = characterModel.invisibilityCount;
        }

        public void SpawnSkeleton()
        {
            // Each component spawns at most one skeleton, and the flag is set only on the server
            // path, so on clients the method always does nothing.
            if (spawned) return;

            if (NetworkServer.active)
            {
                // The plugin keeps only the latest skeleton in a static field, so spawning a new
                // one first destroys whichever character's skeleton was there before.
                if (sp00kyEmotesPlugin.deadSkele)
                    NetworkServer.Destroy(sp00kyEmotesPlugin.deadSkele);

                deadSkele = CustomEmotesAPI.SpawnWorldProp(sp00kyEmotesPlugin.deadSkeleInt);

                // Parenting the prop to the model for a moment places it one unit along the
                // model's local forward axis. Unparenting it then leaves the prop at that world
                // pose, so it does not follow the character.
                deadSkele.transform.SetParent(characterModel.transform);
                deadSkele.transform.localPosition = new Vector3(0, 0, 1);
                deadSkele.transform.localRotation = Quaternion.Euler(Vector3.zero);
                deadSkele.transform.SetParent(null);
                sp00kyEmotesPlugin.ScaleWorldProp(boneMapper, deadSkele);
                sp00kyEmotesPlugin.deadSkele = deadSkele;

                NetworkServer.Spawn(sp00kyEmotesPlugin.deadSkele);
                spawned = true;
            }
        }

        public void MakeInvisible()
        {
            // The count is raised only when nothing else has hidden the model, so repeated calls
            // take it from 0 to 1 at most.
            if (characterModel.invisibilityCount == 0)
            {
                characterModel.invisibilityCount++;
                characterModel.visibility = VisibilityLevel.Invisible;
            }
        }
        public void Makevisible()
        {
            characterModel.invisibilityCount = originalInvCount;
            characterModel.visibility = VisibilityLevel.Visible;
        }

        private void OnDestroy()
        {
            Makevisible();
        }
    }
}
