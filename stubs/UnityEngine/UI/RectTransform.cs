// Stand-in for Unity's RectTransform and RectTransformUtility: the rect follows the anchors, pivot and sizeDelta
// inside the parent's rect; localPosition stays the stored position, anchoredPosition is derived from it.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100f, 100f);

        static Vector2 V(float x, float y) { return new Vector2(x, y); }

        Rect ParentRect()
        {
            var p = parent as RectTransform;
            return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
        }

        Vector2 AnchorReference()
        {
            Rect r = ParentRect();
            return V(r.x + r.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                r.y + r.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }

        public Rect rect
        {
            get
            {
                Vector2 size;
                var canvas = GetComponent<Canvas>();
                if (canvas != null && canvas.renderMode != RenderMode.WorldSpace && canvas.isRootCanvas)
                {
                    float s = RectTransformUtility.Scale(canvas);
                    size = V(Screen.width / s, Screen.height / s);
                }
                else
                {
                    Rect p = ParentRect();
                    size = V(p.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, p.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
                }
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 lp = localPosition;
                Vector2 a = AnchorReference();
                return V(lp.x - a.x, lp.y - a.y);
            }
            set
            {
                Vector2 a = AnchorReference();
                localPosition = new Vector3(a.x + value.x, a.y + value.y, localPosition.z);
            }
        }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { Vector2 a = anchoredPosition; m_AnchorMin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { Vector2 a = anchoredPosition; m_AnchorMax = value; anchoredPosition = a; } }
        public Vector2 pivot { get { return m_Pivot; } set { Vector2 a = anchoredPosition; m_Pivot = value; anchoredPosition = a; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        public Vector2 offsetMin
        {
            get { Vector2 a = anchoredPosition; return V(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 cur = offsetMin, a = anchoredPosition;
                Vector2 d = V(value.x - cur.x, value.y - cur.y);
                m_SizeDelta = V(m_SizeDelta.x - d.x, m_SizeDelta.y - d.y);
                anchoredPosition = V(a.x + d.x * (1f - m_Pivot.x), a.y + d.y * (1f - m_Pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { Vector2 a = anchoredPosition; return V(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
            set
            {
                Vector2 cur = offsetMax, a = anchoredPosition;
                Vector2 d = V(value.x - cur.x, value.y - cur.y);
                m_SizeDelta = V(m_SizeDelta.x + d.x, m_SizeDelta.y + d.y);
                anchoredPosition = V(a.x + d.x * m_Pivot.x, a.y + d.y * m_Pivot.y);
            }
        }

        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.x, r.y, 0f);
            corners[1] = new Vector3(r.x, r.y + r.height, 0f);
            corners[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
            corners[3] = new Vector3(r.x + r.width, r.y, 0f);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++)
                corners[i] = TransformPoint(corners[i]);
        }
    }

    public static class RectTransformUtility
    {
        // A screen-space canvas's rect stands for the screen: its local units times scaleFactor are pixels from its corner.
        static Canvas ScreenCanvas(Transform t)
        {
            var c = t.GetComponentInParent<Canvas>();
            if (c != null)
                c = c.rootCanvas;
            return c != null && c.renderMode != RenderMode.WorldSpace ? c : null;
        }

        internal static float Scale(Canvas c) { return c.scaleFactor > 0f ? c.scaleFactor : 1f; }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            var c = ScreenCanvas(rect);
            // Unity casts a ray from the camera onto the rect's plane. This stub instead maps a
            // point under any non-world-space root canvas through that canvas's rect and
            // scaleFactor, and ignores cam. For example, a 1920-wide screen with scaleFactor 2
            // gives a root rect with x = -480, so screen x 100 becomes canvas-local x 100/2 - 480
            // = -430.
            if (c != null)
            {
                var crt = (RectTransform)c.transform;
                Rect r = crt.rect;
                float s = Scale(c);
                worldPoint = crt.TransformPoint(new Vector3(screenPoint.x / s + r.x, screenPoint.y / s + r.y, 0f));
                return true;
            }
            // With no camera, Unity casts along +z from the screen point onto the rect's plane.
            // This stub keeps x and y unchanged and takes z from the rect's position, so the
            // rect's rotation is ignored.
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
                return true;
            }
            Ray ray = cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
            Vector3 n = rect.rotation * Vector3.forward;
            float den = Vector3.Dot(ray.direction, n);
            worldPoint = Vector3.zero;
            if (Mathf.Abs(den) < 1e-6f)
                return false;
            float t = Vector3.Dot(rect.position - ray.origin, n) / den;
            worldPoint = ray.origin + ray.direction * t;
            return t >= 0f;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 w;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out w))
                return false;
            Vector3 l = rect.InverseTransformPoint(w);
            localPoint = new Vector2(l.x, l.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 p;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out p))
                return false;
            Rect r = rect.rect;
            return p.x >= r.x && p.y >= r.y && p.x <= r.x + r.width && p.y <= r.y + r.height;
        }
    }
}
