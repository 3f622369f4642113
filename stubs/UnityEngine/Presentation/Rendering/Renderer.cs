// Stand-in for the Unity engine: renderers, materials and the assets they draw with. Nothing is
// drawn; each keeps what is set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    /// <summary>
    /// A material: its shader and a table of named properties.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>
        /// A copy of source, with its own property table.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            m_floats = new Dictionary<string, float>(source.m_floats);
            m_colors = new Dictionary<string, Color>(source.m_colors);
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = 2000;

        public float GetFloat(string name)
        {
            float value;
            return m_floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            m_floats[name] = value;
        }

        public Color GetColor(string name)
        {
            Color value;
            return m_colors.TryGetValue(name, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string name, Color value)
        {
            m_colors[name] = value;
        }
    }

    public class Renderer : Component
    {
        private Material[] m_shared = new Material[0];
        /// <summary>
        /// The renderer whose own copies m_shared holds (a copy made by Instantiate makes its own).
        /// </summary>
        private int m_instancedFor;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_shared.Length > 0 ? m_shared[0] : null; }
            set
            {
                m_shared = new Material[] { value };
                m_instancedFor = 0;
            }
        }

        /// <summary>
        /// This renderer's own copy of its first material, made on first use (a new material when
        /// it has none).
        /// </summary>
        public Material material
        {
            get
            {
                MakeInstances();
                return m_shared[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                MakeInstances();
                return (Material[])m_shared.Clone();
            }
            set
            {
                m_shared = value == null ? new Material[0] : (Material[])value.Clone();
                m_instancedFor = GetInstanceID();
            }
        }

        private void MakeInstances()
        {
            if (m_instancedFor == GetInstanceID())
            {
                return;
            }
            if (m_shared.Length == 0)
            {
                m_shared = new Material[] { new Material() };
            }
            for (int i = 0; i < m_shared.Length; i++)
            {
                m_shared[i] = m_shared[i] == null ? null : new Material(m_shared[i]);
            }
            m_instancedFor = GetInstanceID();
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_positions = new Vector3[2];

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get { return m_positions.Length; }
            set { System.Array.Resize(ref m_positions, value); }
        }

        /// <summary>
        /// Sets point index; an index beyond positionCount is ignored, as Unity only logs it.
        /// </summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < m_positions.Length)
            {
                m_positions[index] = position;
            }
        }

        public Vector3 GetPosition(int index)
        {
            return m_positions[index];
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
    }

    public static class GL
    {
        /// <summary>
        /// Nothing to clear: nothing is drawn.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }
}
