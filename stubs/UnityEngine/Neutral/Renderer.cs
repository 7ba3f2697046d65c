// Stand-in for Unity's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, LineRenderer), Mesh and MeshFilter: state is kept, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared;
        bool instanced;
        MaterialPropertyBlock block;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// An empty box at the renderer's position; in Unity the bounds enclose the drawn geometry
        /// in world space.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // A renderer with no material of its own gets a blank one, so a placeholder's material can be set up.
        Material[] Shared
        {
            get
            {
                // In Unity a new renderer has no materials and sharedMaterial is null; here the
                // first read creates one.
                if (shared == null) shared = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
                return shared;
            }
        }

        public Material sharedMaterial
        {
            get { var s = Shared; return s.Length > 0 ? s[0] : null; }
            set { shared = new[] { value }; instanced = false; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])Shared.Clone();
            set { shared = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; }
        }

        // material/materials hand out this renderer's own copies, made on first use
        void Instance()
        {
            if (instanced) return;
            var s = Shared;
            for (int i = 0; i < s.Length; i++)
                if (s[i] != null) s[i] = new Material(s[i]) { name = s[i].name + " (Instance)" };
            instanced = true;
        }

        public Material material
        {
            get { Instance(); var s = Shared; return s.Length > 0 ? s[0] : null; }
            set { shared = new[] { value }; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])Shared.Clone(); }
            set { shared = value != null ? (Material[])value.Clone() : new Material[0]; instanced = true; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { block = null; return; }
            block = new MaterialPropertyBlock();
            block.store.CopyFrom(properties.store);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];

        public bool useWorldSpace { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] vertices_ = new Vector3[0];
        int[] indices = new int[0];

        public Mesh() { name = ""; }

        public Vector3[] vertices { get => (Vector3[])vertices_.Clone(); set => vertices_ = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        public int[] triangles { get => (int[])indices.Clone(); set => indices = value != null ? (int[])value.Clone() : new int[0]; }
        /// <summary>
        /// Unlike vertices and triangles, these four hand back and store the very array given;
        /// Unity copies on both get and set.
        /// </summary>
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }

        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        /// <summary>
        /// Topology and submesh are ignored, and the indices simply become the triangle list; Unity
        /// stores them per submesh with the given topology.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { triangles = indices; }

        public void RecalculateBounds()
        {
            var b = new Bounds();
            if (vertices_.Length > 0)
            {
                Vector3 min = vertices_[0], max = vertices_[0];
                foreach (var v in vertices_)
                {
                    min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                    max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
                }
                b.SetMinMax(min, max);
            }
            bounds = b;
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[vertices_.Length];
            for (int i = 0; i + 2 < indices.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(vertices_[indices[i + 1]] - vertices_[indices[i]], vertices_[indices[i + 2]] - vertices_[indices[i]]);
                n[indices[i]] += f; n[indices[i + 1]] += f; n[indices[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        public void Clear()
        {
            vertices_ = new Vector3[0];
            indices = new int[0];
            normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; colors = new Color[0];
            bounds = new Bounds();
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh mesh_;

        public Mesh mesh
        {
            get { if (mesh_ == null) mesh_ = new Mesh(); return mesh_; }
            set => mesh_ = value;
        }
    }
}
