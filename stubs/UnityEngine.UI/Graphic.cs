// Stand-in for Unity's Graphic and MaskableGraphic: a dirty graphic rebuilds its mesh (a quad over its rect) through
// the IMeshModifier components (BaseMeshEffect) on LateUpdate, Canvas.ForceUpdateCanvases, Rebuild() or when
// vertices/indices are read. Enabled graphics are the targets of EventSystem raycasts.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static readonly List<Graphic> s_Active = new List<Graphic>();

        static Graphic()
        {
            Canvas.willRenderCanvases += () =>
            {
                foreach (var g in s_Active.ToArray())
                    if (g != null)
                        g.Rebuild();
            };
        }

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        public bool raycastTarget = true;
        bool m_Dirty = true;
        Vector4 m_BuiltRect;
        List<UIVertex> m_Vertices = new List<UIVertex>();
        List<int> m_Indices = new List<int>();
        Color m_FadeFrom, m_FadeTo;
        float m_FadeTime, m_FadeDuration = -1f;
        bool m_FadeUnscaled;

        public Color color { get { return m_Color; } set { m_Color = value; SetVerticesDirty(); } }

        public virtual Material defaultMaterial { get { return Canvas.GetDefaultCanvasMaterial(); } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; SetMaterialDirty(); }
        }

        public RectTransform rectTransform
        {
            get
            {
                var rt = transform as RectTransform;
                if (rt == null)
                {
                    gameObject.AddComponent<RectTransform>();
                    rt = transform as RectTransform;
                }
                return rt;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                var cr = GetComponent<CanvasRenderer>();
                return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        // The mesh as last built by the mesh effects; reading it rebuilds a dirty graphic first.
        public List<UIVertex> vertices { get { Rebuild(); return m_Vertices; } }
        public List<int> indices { get { Rebuild(); return m_Indices; } }

        public virtual void SetAllDirty()
        {
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetVerticesDirty() { m_Dirty = true; }
        /// <summary>
        /// Does nothing in this stub, while Unity queues a material rebuild and raises the
        /// graphic's dirty-material callback.
        /// </summary>
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }

        /// <summary>
        /// Returns the rect unchanged, while Unity snaps it to whole pixels when the canvas is
        /// pixel perfect.
        /// </summary>
        public Rect GetPixelAdjustedRect() { return rectTransform.rect; }

        public void Rebuild()
        {
            Rect r = rectTransform.rect;
            var key = new Vector4(r.x, r.y, r.width, r.height);
            if (!m_Dirty && key == m_BuiltRect)
                return;
            m_Dirty = false;
            m_BuiltRect = key;
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (var c in GetComponents<Component>())
            {
                var modifier = c as IMeshModifier;
                if (modifier != null)
                    modifier.ModifyMesh(vh);
            }
            m_Vertices = new List<UIVertex>(vh.m_Verts);
            m_Indices = new List<int>(vh.m_Indices);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            AddQuad(vh, GetPixelAdjustedRect(), new Vector4(0f, 0f, 1f, 1f));
        }

        protected void AddQuad(VertexHelper vh, Rect r, Vector4 uv)
        {
            Color32 c = color;
            int i = vh.currentVertCount;
            vh.AddVert(new Vector3(r.x, r.y, 0f), c, new Vector2(uv.x, uv.y));
            vh.AddVert(new Vector3(r.x, r.y + r.height, 0f), c, new Vector2(uv.x, uv.w));
            vh.AddVert(new Vector3(r.x + r.width, r.y + r.height, 0f), c, new Vector2(uv.z, uv.w));
            vh.AddVert(new Vector3(r.x + r.width, r.y, 0f), c, new Vector2(uv.z, uv.y));
            vh.AddTriangle(i, i + 1, i + 2);
            vh.AddTriangle(i + 2, i + 3, i);
        }

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        /// <summary>
        /// Unlike Unity, this does not return early when useRGB and useAlpha are both false or the
        /// color already matches. It also does not apply the target at once on an inactive object:
        /// the fade is kept and only advances in LateUpdate while the graphic is enabled.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            var cr = canvasRenderer;
            Color from = cr.GetColor();
            if (!useRGB)
            {
                targetColor.r = from.r;
                targetColor.g = from.g;
                targetColor.b = from.b;
            }
            if (!useAlpha)
                targetColor.a = from.a;
            m_FadeDuration = -1f;
            if (duration <= 0f)
            {
                cr.SetColor(targetColor);
                return;
            }
            m_FadeFrom = from;
            m_FadeTo = targetColor;
            m_FadeTime = 0f;
            m_FadeDuration = duration;
            m_FadeUnscaled = ignoreTimeScale;
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Active.Contains(this))
                s_Active.Add(this);
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            s_Active.Remove(this);
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            s_Active.Remove(this);
            base.OnDestroy();
        }

        protected virtual void LateUpdate()
        {
            if (m_FadeDuration > 0f)
            {
                m_FadeTime += m_FadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                float t = Mathf.Clamp01(m_FadeTime / m_FadeDuration);
                canvasRenderer.SetColor(Color.Lerp(m_FadeFrom, m_FadeTo, t));
                if (t >= 1f)
                    m_FadeDuration = -1f;
            }
            Rebuild();
        }

        // Hit when the screen point is in the rect and in every Mask/RectMask2D above, and no CanvasGroup blocks raycasts.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!IsActive())
                return false;
            // The walk always reaches the root here, while Unity stops at a canvas that overrides
            // sorting. Unity also asks every ICanvasRaycastFilter on the way, rather than only
            // CanvasGroup, Mask and RectMask2D.
            bool groups = true;
            for (var t = transform; t != null; t = t.parent)
            {
                if (groups)
                {
                    foreach (var g in t.GetComponents<CanvasGroup>())
                    {
                        if (!g.enabled)
                            continue;
                        if (!g.blocksRaycasts)
                            return false;
                        if (g.ignoreParentGroups)
                            groups = false;
                    }
                }
                var mask = t.GetComponent<Mask>();
                var rectMask = t.GetComponent<RectMask2D>();
                if ((mask != null && mask.enabled || rectMask != null && rectMask.enabled)
                    && !RectTransformUtility.RectangleContainsScreenPoint(t as RectTransform, sp, eventCamera))
                    return false;
            }
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }

        // Sibling indices from the root: a later path is drawn later, so it is on top.
        static List<int> DrawOrder(Transform t)
        {
            var path = new List<int>();
            for (; t != null; t = t.parent)
                path.Insert(0, t.GetSiblingIndex());
            return path;
        }

        static int Compare(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
                if (a[i] != b[i])
                    return a[i].CompareTo(b[i]);
            return a.Count.CompareTo(b.Count);
        }

        // Fills results with the graphics under the screen point, topmost first: by the sortingOrder of the nearest
        // canvas that is a root or overrides sorting, then by hierarchy order.
        internal static void RaycastAll(Vector2 sp, List<RaycastResult> results)
        {
            var hits = new List<Graphic>();
            foreach (var g in s_Active.ToArray())
            {
                if (g == null || !g.raycastTarget)
                    continue;
                var canvas = g.canvas;
                // Graphics on any enabled canvas, or on no canvas at all, can be hit here. Unity
                // only tests graphics under a canvas that has a GraphicRaycaster, and it also
                // skips culled ones.
                if ((canvas == null || canvas.enabled) && g.Raycast(sp, canvas != null ? canvas.worldCamera : null))
                    hits.Add(g);
            }
            hits.Sort((a, b) => Compare(DrawOrder(a.transform), DrawOrder(b.transform)));
            for (int i = 0; i < hits.Count; i++)
            {
                var g = hits[i];
                var canvas = g.canvas;
                var cam = canvas != null ? canvas.worldCamera : null;
                while (canvas != null && !canvas.overrideSorting && !canvas.isRootCanvas)
                    canvas = canvas.transform.parent.GetComponentInParent<Canvas>();
                Vector3 world;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(g.rectTransform, sp, cam, out world);
                results.Add(new RaycastResult
                {
                    gameObject = g.gameObject,
                    depth = i,
                    sortingOrder = canvas != null ? canvas.sortingOrder : 0,
                    sortingLayer = canvas != null ? canvas.sortingLayerID : 0,
                    worldPosition = world,
                    worldNormal = g.transform.rotation * Vector3.back,
                    screenPosition = sp
                });
            }
            // sortingLayer is recorded but never compared here, while Unity's EventSystem orders
            // hits by sorting layer before sortingOrder.
            results.Sort((a, b) => a.sortingOrder != b.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder) : b.depth.CompareTo(a.depth));
            for (int i = 0; i < results.Count; i++)
            {
                var r = results[i];
                r.index = i;
                results[i] = r;
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
