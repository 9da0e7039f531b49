// Stand-in for Risk of Rain 2 (namespace RoR2): the few game types that the mod uses. Util.PlaySound posts to the Wwise
// stand-in; EffectManager records each effect spawned, for the example and the tests to read back.
using System.Collections.Generic;
using UnityEngine;

namespace RoR2
{
    public enum VisibilityLevel
    {
        Invisible,
        Visible
    }

    public class CharacterModel : MonoBehaviour
    {
        public int invisibilityCount;
        public VisibilityLevel visibility = VisibilityLevel.Visible;
    }

    public static class Util
    {
        public static uint PlaySound(string soundString, GameObject gameObject) => AkSoundEngine.PostEvent(soundString, gameObject, 0, null, null);
    }

    public class EffectData
    {
        public Vector3 origin;
        public Quaternion rotation;

        public GameObject rootObject { get; private set; }

        public void SetNetworkedObjectReference(GameObject networkedObject) => rootObject = networkedObject;
    }

    public static class EffectManager
    {
        public static readonly List<(GameObject prefab, Vector3 origin)> spawned = new List<(GameObject, Vector3)>();

        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit) => spawned.Add((effectPrefab, effectData.origin));
    }

    public class BulletAttack
    {
    }

    public class ChildLocator : MonoBehaviour
    {
        public GameObject FindChildGameObject(string childName) => transform.children.Find(child => child.gameObject.name == childName)?.gameObject;
    }
}
