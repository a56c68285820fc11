// Stand-in for UnityEngine's rendering and animation components as state holders the game's code
// reads back: Renderer and its kinds, Material, Mesh, textures, Camera (projection for pointer
// rays), Light, LineRenderer, Cloth and Animator parameters. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds rendering, animation and effect state that scripts set and read back, and draws
    /// nothing. Camera turns screen points into rays and world points into viewport points using
    /// only its transform, its field of view and the pixel size of its target texture or the
    /// screen.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public Color color { get; set; } = Color.white;

        private Material()
        {
        }

        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name;
                mainTextureScale = source.mainTextureScale;
                color = source.color;
            }
        }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// A new mesh starts with a unit-sized bounds here, unlike Unity, where an empty mesh's
        /// bounds have zero size.
        /// </summary>
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored in this stub, unlike Unity, which keeps it as the
        /// texture's depth-buffer size.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[1];

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        /// <summary>
        /// This gives and sets the shared slot-0 entry, unlike Unity, where reading material gives
        /// the renderer its own copy of the material.
        /// </summary>
        public Material material
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        public Material[] materials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = (Material[])value.Clone();
        }

    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] private Mesh m_Mesh;
        [SerializeField] private List<float> m_BlendShapeWeights = new List<float>();

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set => m_Mesh = value;
        }

        public float GetBlendShapeWeight(int index) => index < m_BlendShapeWeights.Count ? m_BlendShapeWeights[index] : 0f;

        public void SetBlendShapeWeight(int index, float value)
        {
            while (m_BlendShapeWeights.Count <= index)
            {
                m_BlendShapeWeights.Add(0f);
            }
            m_BlendShapeWeights[index] = value;
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;

        /// <summary>
        /// Here mesh and sharedMesh share one field, unlike Unity, where reading mesh makes a copy
        /// of a shared mesh for this filter.
        /// </summary>
        public Mesh mesh
        {
            get => m_Mesh;
            set => m_Mesh = value;
        }

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set => m_Mesh = value;
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.zero };
        [SerializeField] private float m_StartWidth = 1f;

        public float startWidth
        {
            get => m_StartWidth;
            set => m_StartWidth = value;
        }

        public int positionCount
        {
            get => m_Positions.Count;
            set
            {
                while (m_Positions.Count < value)
                {
                    m_Positions.Add(Vector3.zero);
                }
                if (m_Positions.Count > value)
                {
                    m_Positions.RemoveRange(value, m_Positions.Count - value);
                }
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Count)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index) => index >= 0 && index < m_Positions.Count ? m_Positions[index] : Vector3.zero;

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Count; i++)
            {
                m_Positions[i] = positions[i];
            }
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private RenderTexture m_TargetTexture;

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public RenderTexture targetTexture
        {
            get => m_TargetTexture;
            set => m_TargetTexture = value;
        }

        public int pixelWidth => m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
        public int pixelHeight => m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        private float TanHalf => Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>
        /// The ray starts at the camera position in this stub, unlike Unity, which starts a
        /// perspective camera's ray on the near clip plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float x = pos.x / pixelWidth * 2f - 1f;
            float y = pos.y / pixelHeight * 2f - 1f;
            Vector3 local = new Vector3(x * TanHalf * aspect, y * TanHalf, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Mathf.Abs(local.z) < 1e-6f)
            {
                return new Vector3(0.5f, 0.5f, 0f);
            }
            return new Vector3(local.x / (local.z * TanHalf * aspect) * 0.5f + 0.5f, local.y / (local.z * TanHalf) * 0.5f + 0.5f, local.z);
        }
    }

    public class Light : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public class Cloth : Component
    {
        [SerializeField] private CapsuleCollider[] m_Capsules = new CapsuleCollider[0];

        public CapsuleCollider[] capsuleColliders
        {
            get => m_Capsules;
            set => m_Capsules = value;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal readonly List<string> Triggers = new List<string>();

        public void SetTrigger(string name) => Triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            floats[name] = dampTime > 0f ? Mathf.Lerp(current, value, deltaTime / dampTime) : value;
        }

        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour
    {
        [SerializeField] private float m_Weight = 1f;

        public float weight
        {
            get => m_Weight;
            set => m_Weight = value;
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class DecalProjector : Behaviour
    {
        [SerializeField] private Material m_Material;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Material material
        {
            get => m_Material;
            set => m_Material = value;
        }

        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        [SerializeField] private float m_PlayRate = 1f;

        public float playRate
        {
            get => m_PlayRate;
            set => m_PlayRate = value;
        }

        /// <summary>
        /// Play and Stop do nothing here, unlike Unity, which starts and stops the effect.
        /// </summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}

namespace UnityEngine.Animations.Rigging
{
    public class Rig : Behaviour
    {
        [SerializeField] private float m_Weight = 1f;

        public float weight
        {
            get => m_Weight;
            set => m_Weight = Mathf.Clamp01(value);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshSurface : Behaviour
    {
        internal int Bakes;

        /// <summary>
        /// This only counts calls in Bakes, unlike Unity, which builds navigation mesh data.
        /// </summary>
        public void BuildNavMesh() => Bakes++;
    }

    public class NavMeshModifier : Behaviour
    {
        [SerializeField] private bool m_IgnoreFromBuild;

        public bool ignoreFromBuild
        {
            get => m_IgnoreFromBuild;
            set => m_IgnoreFromBuild = value;
        }
    }
}
