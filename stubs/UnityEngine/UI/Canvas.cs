// Stand-ins for Unity's Canvas, CanvasGroup and CanvasRenderer: settings kept as set; a root screen-space canvas's
// rect is the screen divided by scaleFactor (see RectTransform.rect).
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();
        public static event WillRenderCanvases willRenderCanvases;

        static Material s_DefaultMaterial;

        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public int sortingOrder;
        public int sortingLayerID;
        public string sortingLayerName = "Default";
        public bool overrideSorting;
        public float referencePixelsPerUnit = 100f;
        public float scaleFactor = 1f;

        public bool isRootCanvas
        {
            get { var p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null)
                        root = c;
                }
                return root;
            }
        }

        public static void ForceUpdateCanvases()
        {
            if (willRenderCanvases != null)
                willRenderCanvases();
        }

        public static Material GetDefaultCanvasMaterial()
        {
            if (s_DefaultMaterial == null)
                s_DefaultMaterial = new Material(Shader.Find("UI/Default"));
            return s_DefaultMaterial;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
    }
}
