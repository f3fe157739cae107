// Stand-in for Unity's VertexHelper, IMeshModifier and BaseMeshEffect: a list of UIVertex and triangle indices that
// a graphic fills and its mesh effects rewrite.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        internal readonly List<UIVertex> m_Verts = new List<UIVertex>();
        internal readonly List<int> m_Indices = new List<int>();

        public VertexHelper() { }

        public VertexHelper(Mesh m)
        {
            Vector3[] pos = m.vertices, normals = m.normals;
            Color32[] colors = m.colors32;
            Vector2[] uv = m.uv, uv1 = m.uv2;
            Vector4[] tangents = m.tangents;
            for (int i = 0; i < pos.Length; i++)
            {
                var v = UIVertex.simpleVert;
                v.position = pos[i];
                if (i < colors.Length) v.color = colors[i];
                if (i < uv.Length) v.uv0 = uv[i];
                if (i < uv1.Length) v.uv1 = uv1[i];
                if (i < normals.Length) v.normal = normals[i];
                if (i < tangents.Length) v.tangent = tangents[i];
                m_Verts.Add(v);
            }
            m_Indices.AddRange(m.triangles);
        }

        public int currentVertCount { get { return m_Verts.Count; } }

        public void Clear()
        {
            m_Verts.Clear();
            m_Indices.Clear();
        }

        public void Dispose() { Clear(); }

        public void AddVert(UIVertex v) { m_Verts.Add(v); }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent)
        {
            m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0, uv1 = uv1, normal = normal, tangent = tangent });
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            AddVert(position, color, uv0, Vector2.zero, UIVertex.simpleVert.normal, UIVertex.simpleVert.tangent);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = m_Verts.Count;
            m_Verts.AddRange(verts);
            for (int i = 0; i < verts.Count; i++)
                m_Indices.Add(start + i);
        }

        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            mesh.vertices = m_Verts.ConvertAll(v => v.position).ToArray();
            mesh.colors32 = m_Verts.ConvertAll(v => v.color).ToArray();
            mesh.uv = m_Verts.ConvertAll(v => v.uv0).ToArray();
            mesh.uv2 = m_Verts.ConvertAll(v => v.uv1).ToArray();
            mesh.normals = m_Verts.ConvertAll(v => v.normal).ToArray();
            mesh.tangents = m_Verts.ConvertAll(v => v.tangent).ToArray();
            mesh.triangles = m_Indices.ToArray();
        }

        // One vertex per triangle corner.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices)
                stream.Add(m_Verts[i]);
        }
    }

    public interface IMeshModifier
    {
        void ModifyMesh(Mesh mesh);
        void ModifyMesh(VertexHelper verts);
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }

        public abstract void ModifyMesh(VertexHelper vh);

        public virtual void ModifyMesh(Mesh mesh)
        {
            using (var vh = new VertexHelper(mesh))
            {
                ModifyMesh(vh);
                vh.FillMesh(mesh);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Dirty();
        }

        protected override void OnDisable()
        {
            Dirty();
            base.OnDisable();
        }

        void Dirty()
        {
            var g = graphic;
            if (g != null)
                g.SetVerticesDirty();
        }
    }
}
