// Stand-in for the Unity engine (UnityEngine): maths, curves, rendering, physics bodies, sprites,
// events, scenes and UI, as far as the plug-ins call them. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Equality here, including ==, compares components exactly, while Unity's == for Vector3
    /// treats vectors closer than a tiny distance as equal.
    /// </summary>
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => default;
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        /// <summary>Rotates about z, then x, then y, in degrees, as Unity does.</summary>
        public static Quaternion Euler(Vector3 e) => Axis(0, 1, 0, e.y) * Axis(1, 0, 0, e.x) * Axis(0, 0, 1, e.z);
        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            float h = degrees * MathF.PI / 360f, s = MathF.Sin(h);
            return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(h));
        }
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(p.x, p.y, p.z);
        }
    }

    public record struct Color(float r, float g, float b, float a = 1f)
    {
        public static Color white => new Color(1, 1, 1);
        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public record struct Keyframe(float time, float value);

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        /// <summary>Interpolates linearly between the keys around time; outside them, the end key's value.</summary>
        public float Evaluate(float time)
        {
            // Unity evaluates a cubic Hermite curve shaped by each key's tangents; this stub's
            // Keyframe has no tangents, so values between keys can differ from Unity's.
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    var (a, b) = (keys[i - 1], keys[i]);
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return keys[^1].value;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>
        /// Any name gives a shader here, created and cached on first request, while Unity's
        /// Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => shaders.TryGetValue(name, out var s) ? s : shaders[name] = new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public int renderQueue = 2000;
        internal readonly Dictionary<string, float> values = new Dictionary<string, float>();
        internal readonly HashSet<string> keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            renderQueue = source.renderQueue;
            values = new Dictionary<string, float>(source.values);
            keywords = new HashSet<string>(source.keywords);
        }
        public void SetColor(string property, Color value)
        {
            // Only "_Color" is kept; any other colour property is ignored, while Unity stores a
            // colour under any property the shader has.
            if (property == "_Color") color = value;
        }
        public void SetFloat(string property, float value) => values[property] = value;
        public void SetInt(string property, int value) => values[property] = value;
        public float GetFloat(string property) => values.TryGetValue(property, out var v) ? v : 0;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool instanced;
        /// <summary>As in Unity, the first read gives this renderer its own copies of its materials.</summary>
        public Material[] materials
        {
            get
            {
                // The copies keep the source material's name unchanged, while Unity appends "
                // (Instance)" to the name of each material it instantiates.
                if (!instanced) sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
                instanced = true;
                return (Material[])sharedMaterials.Clone();
            }
            set
            {
                sharedMaterials = (Material[])value.Clone();
                instanced = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool loop;
        public Color startColor = Color.white;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
    }

    public class Sprite : Object { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> listeners;
        // Persistent calls, set on a prefab as the editor sets them: they are serialized, so a copy
        // calls the copy's own target.
        List<Object> targets = new List<Object>();
        List<string> methods = new List<string>();
        public void AddListener(UnityAction call) => (listeners ??= new List<UnityAction>()).Add(call);
        internal void AddPersistentListener(Object target, string method)
        {
            targets.Add(target);
            methods.Add(method);
        }
        public void Invoke()
        {
            for (int i = 0; i < targets.Count; i++) targets[i].GetType().GetMethod(methods[i]).Invoke(targets[i], null);
            foreach (var call in listeners?.ToArray() ?? new UnityAction[0]) call();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal GameObject[] roots;
        public string name { get; internal set; }
        public GameObject[] GetRootGameObjects() => roots;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>The host program's scenes: builds the root objects of a scene by its name.</summary>
        internal static Func<string, GameObject[]> build = name => new GameObject[0];

        /// <summary>Unloads the old scene's root objects, but for those kept by DontDestroyOnLoad or
        /// DontSave and assets; then builds the new scene and raises sceneLoaded.</summary>
        public static void LoadScene(string sceneName)
        {
            // Everything happens inside this call, while Unity's LoadScene completes in the next
            // frame and raises sceneLoaded then.
            foreach (var go in Resources.FindObjectsOfTypeAll<GameObject>())
                if (go.transform.parent == null && !go.asset && !go.dontDestroy && (go.hideFlags & HideFlags.DontSave) == 0) Object.Destroy(go);
            var scene = new Scene { name = sceneName, roots = build(sceneName) };
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { SrcAlpha = 5, OneMinusSrcAlpha = 10 }
    public enum RenderQueue { Transparent = 3000 }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour { }
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}
