// Stand-in for the Unity engine's assets, renderers, animator, physics and asset bundles: plain
// objects that hold what the project's code sets and reads. Written for this project, not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Plain holders for the engine's assets, renderers, animator, physics, bundles, Addressables
    /// and UNet that keep what the project sets and reads; bundles are read from a text file, and
    /// raycasts see only the ground plane.
    /// </summary>
    public class Shader : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D();
    }

    public class Mesh : Object
    {
    }

    public class Material : Object
    {
        private Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;
        public string[] shaderKeywords = new string[0];

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            properties = new Dictionary<string, object>(source.properties);
            shaderKeywords = source.shaderKeywords;
        }

        internal override Object CloneAsset()
        {
            return new Material(this);
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        private T Get<T>(string key)
        {
            return properties.TryGetValue(key, out object value) ? (T)value : default(T);
        }

        public void SetColor(string name, Color value) => properties[name] = value;
        public void SetFloat(string name, float value) => properties[name] = value;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name);
        public void SetTextureOffset(string name, Vector2 value) => properties[name + "_Offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get<Vector2>(name + "_Offset");
    }

    public class Renderer : Behaviour
    {
        public Material sharedMaterial;
        public Material[] sharedMaterials = new Material[0];
        public float shadowBias;

        // Reading material gives this renderer its own copy, as the engine does.
        public Material material
        {
            get
            {
                if (sharedMaterial != null && !ownsMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownsMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownsMaterial = true;
            }
        }

        private bool ownsMaterial;
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor;
        public float time;
        public float startWidth;
        public float endWidth;
        public float widthMultiplier = 1f;
        public float minVertexDistance;
    }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Holds exactly two points, with no positionCount to change, unlike Unity's LineRenderer,
        /// whose point count can be set.
        /// </summary>
        private readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0f;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
    }

    public class AnimationCurve
    {
        /// <summary>
        /// Ignores its arguments and returns a curve with no keys, unlike Unity, which builds a
        /// two-key ease-in-out curve between the given points.
        /// </summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve();
        }
    }

    public enum RigidbodyInterpolation
    {
        None,
        Interpolate,
        Extrapolate
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyConstraints constraints;
    }

    public class PhysicMaterial : Object
    {
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public PhysicMaterial material;
    }

    public class CapsuleCollider : Collider
    {
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
    }

    // The stage is flat: its only collider is the ground, the plane y = 0.
    public static class Physics
    {
        /// <summary>
        /// Gravity starts at -30 on y here, where Unity's default is -9.81.
        /// </summary>
        public static Vector3 gravity = new Vector3(0f, -30f, 0f);

        /// <summary>
        /// The layer mask is ignored and only the plane y = 0 is tested, unlike Unity, which casts
        /// against every collider in the mask; a ray from height 2 pointing straight down hits at
        /// distance 2.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            if (ray.direction.y >= 0f || ray.origin.y < 0f)
            {
                return false;
            }
            float distance = -ray.origin.y / ray.direction.y;
            if (distance > maxDistance)
            {
                return false;
            }
            hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = Vector3.up, distance = distance };
            hitInfo.point.y = 0f;
            return true;
        }
    }

    // Reads the blank placeholder bundle: a text file of assets by type and name, and for game
    // objects an indented tree of children with their local positions and components.
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> loadedBundles = new List<AssetBundle>();
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles()
        {
            return loadedBundles;
        }

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            loadedBundles.Add(bundle);
            var reader = new StreamReader(stream);
            var stack = new List<GameObject>();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string text = line.Trim();
                if (text.Length == 0 || text.StartsWith("#"))
                {
                    continue;
                }
                int depth = (line.Length - line.TrimStart().Length) / 2;
                string[] words = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (depth == 0)
                {
                    Object asset = bundle.Create(words[0], words[1]);
                    bundle.assets[words[1]] = asset;
                    stack.Clear();
                    if (asset is GameObject root)
                    {
                        stack.Add(root);
                        bundle.Fill(root, words.Skip(2));
                    }
                    continue;
                }
                var child = GameObject.Asset(words[0]);
                child.transform.SetParent(stack[depth - 1].transform, false);
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(child);
                bundle.Fill(child, words.Skip(1));
            }
            return bundle;
        }

        private Object Create(string type, string assetName)
        {
            Object asset;
            switch (type)
            {
                case "GameObject":
                    return GameObject.Asset(assetName);
                case "Material":
                    asset = new Material((Shader)null);
                    break;
                default:
                    asset = (Object)Activator.CreateInstance(FindType(type));
                    break;
            }
            asset.name = assetName;
            return asset;
        }

        // Words after a name: "at X Y Z" sets the local position; each other word adds a
        // component, "Renderer=material" a renderer with that material of the bundle.
        private void Fill(GameObject go, IEnumerable<string> words)
        {
            string[] list = words.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] == "at")
                {
                    go.transform.localPosition = new Vector3(float.Parse(list[i + 1]), float.Parse(list[i + 2]), float.Parse(list[i + 3]));
                    i += 3;
                    continue;
                }
                string[] parts = list[i].Split('=');
                Component component = go.AddComponent(FindType(parts[0]));
                if (parts.Length > 1 && component is Renderer renderer)
                {
                    renderer.sharedMaterial = (Material)assets[parts[1]];
                }
            }
        }

        private static Type FindType(string typeName)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType("UnityEngine." + typeName) ?? a.GetType("RoR2." + typeName))
                .First(t => t != null);
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return assets.Values.OfType<T>().ToArray();
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return assets.TryGetValue(name, out Object asset) ? asset as T : null;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        public TObject Result;

        public TObject WaitForCompletion()
        {
            return Result;
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    using UnityEngine.ResourceManagement.AsyncOperations;

    // Stand-in for Addressables: the game's content by key, from the stand-in game's assets.
    public static class Addressables
    {
        // Filled by the game: each key's loader, and a blank asset for keys of plain assets.
        public static readonly Dictionary<string, Func<Object>> catalog = new Dictionary<string, Func<Object>>();
        public static Func<string, Object> blank = key => null;
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Loads at once and throws on an unknown key, where Addressables would instead report a
        /// failed operation; each asset is cached by its key and renamed to the key's file name.
        /// </summary>
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) where TObject : Object
        {
            string path = key.ToString();
            if (!loaded.TryGetValue(path, out Object asset))
            {
                asset = catalog.TryGetValue(path, out Func<Object> load) ? load() : blank(path);
                if (asset == null)
                {
                    throw new KeyNotFoundException("No asset with the key " + path);
                }
                asset.name = Path.GetFileNameWithoutExtension(path);
                loaded[path] = asset;
            }
            return new AsyncOperationHandle<TObject> { Result = (TObject)asset };
        }
    }
}

namespace UnityEngine.Networking
{
    // Stand-in for UNet: a single game that is its own server, so every check of authority passes.
    public static class NetworkServer
    {
        /// <summary>
        /// A plain field that starts true, unlike UNet, where active is read-only and true only
        /// while a server is running.
        /// </summary>
        public static bool active = true;
    }

    public class NetworkIdentity : Component
    {
        public bool localPlayerAuthority;
    }

    public class NetworkWriter
    {
        internal readonly List<byte> bytes = new List<byte>();

        public void Write(byte value)
        {
            bytes.Add(value);
        }
    }

    public class NetworkReader
    {
        private readonly byte[] bytes;
        private int position;

        public NetworkReader(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte ReadByte()
        {
            return bytes[position++];
        }
    }
}
