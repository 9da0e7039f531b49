// Stand-in for the Unity engine (UnityEngine, UnityEngine.Networking, UnityEngine.AddressableAssets): a plain scene of
// game objects and components, a frame loop (Time.Pass) and an asset bundle read from a text placeholder. Only the
// members that the mod, the example and the tests call; nothing is drawn, animated or networked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) => (object)obj != null && !obj.destroyed;

        public static T Instantiate<T>(T original) where T : Object => (T)(Object)(original as GameObject).Copy(null);

        public static void Destroy(Object obj)
        {
            if (!obj)
            {
                return;
            }
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                GameObject.scene.Remove(gameObject);
                gameObject.transform.SetParent(null);
                gameObject.components.ToList().ForEach(Destroy);
                gameObject.transform.children.ToList().ForEach(child => Destroy(child.gameObject));
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.Call("OnDestroy");
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
        }

        // Host: the live components of type T in the scene.
        public static T[] FindObjectsOfType<T>() => GameObject.scene.SelectMany(gameObject => gameObject.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject()
        {
            transform = new Transform { gameObject = this };
            scene.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;

        // An object that is an asset, not in the scene.
        internal static GameObject Asset(string name)
        {
            var asset = new GameObject { name = name };
            scene.Remove(asset);
            return asset;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) == null)
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
            }
            components.Add(component);
            component.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        // Host: an animation event, sent to each component of this object.
        public void SendMessage(string methodName) => components.ToList().ForEach(component => component.Call(methodName));

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject { name = name };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            copy.components.AddRange(components.Select(component => component.CopyTo(copy)));
            transform.children.ForEach(child => child.gameObject.Copy(copy.transform));
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation;

        public Transform parent { get; private set; }
        public Transform root => parent ? parent.root : this;
        public Quaternion localRotation { get => rotation; set => rotation = value; }
        public Vector3 localEulerAngles { set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => new Vector3(0, 0, 1);

        public Vector3 position
        {
            get => parent ? parent.position + localPosition : localPosition;
            set => localPosition = parent ? value - parent.position : value;
        }

        public void SetParent(Transform newParent)
        {
            var worldPosition = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        Vector3 euler;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { euler = euler };
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
        }
    }

    public class AnimationClip : Object
    {
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
    }

    public class CharacterJoint : Component
    {
    }

    public class CapsuleCollider : Component
    {
        public float radius;
    }

    public class SphereCollider : Component
    {
        public float radius;
    }

    public class SerializeField : Attribute
    {
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        internal static float time;

        // Host: the frame loop. Lets game time pass in fixed steps; each step calls Start once before a
        // component's first step, then FixedUpdate and Update, on each enabled MonoBehaviour in the scene.
        public static void Pass(float seconds)
        {
            for (var step = Math.Round(seconds / fixedDeltaTime); step > 0; step--)
            {
                time += fixedDeltaTime;
                foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(behaviour => behaviour && behaviour.enabled))
                {
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        behaviour.Call("Start");
                    }
                    behaviour.Call("FixedUpdate");
                    behaviour.Call("Update");
                }
            }
        }
    }

    public class AssetBundle : Object
    {
        readonly List<Object> assets = new List<Object>();

        // Reads the text placeholder that stands in for a bundle (its first lines, "#", say what it holds).
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            var bundle = new AssetBundle();
            foreach (var parts in File.ReadAllLines(path).Where(line => !line.StartsWith("#")).Select(line => line.Split(new[] { ", " }, StringSplitOptions.None)))
            {
                if (parts[0] == "AnimationClip")
                {
                    bundle.assets.Add(new AnimationClip { name = parts[1] });
                    continue;
                }
                var prefab = GameObject.Asset(parts[1]);
                foreach (var words in parts.Skip(2).Select(part => part.Split(' ')))
                {
                    if (words[0].StartsWith("/"))
                    {
                        var child = GameObject.Asset(words[0].Substring(1)).transform;
                        child.SetParent(prefab.transform);
                        child.localPosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
                        continue;
                    }
                    var component = prefab.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(words[0])).First(type => type != null));
                    foreach (var field in words.Skip(1).Select(word => word.Split('=')))
                        component.GetType().GetField(field[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, field[1]);
                }
                bundle.assets.Add(prefab);
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => assets.OfType<T>().FirstOrDefault(asset => asset.name == name);
    }
}

namespace UnityEngine.Networking
{
    public class NetworkIdentity : Component
    {
    }

    public static class NetworkServer
    {
        // True where the player hosts the run.
        public static bool active;

        public static void Spawn(GameObject obj)
        {
        }

        public static void Destroy(GameObject obj) => Object.Destroy(obj);
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        // The game's prefab for the key: here an empty object named after it.
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(string key) where T : Object => new AsyncOperationHandle<T>((T)(Object)GameObject.Asset(Path.GetFileNameWithoutExtension(key)));
    }

    public struct AsyncOperationHandle<T>
    {
        readonly T result;

        public AsyncOperationHandle(T result)
        {
            this.result = result;
        }

        public T WaitForCompletion() => result;
    }
}
