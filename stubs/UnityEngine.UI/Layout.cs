// Stand-ins for Unity's layout components, CanvasScaler, Mask and RectMask2D: the layout ones keep their settings
// only (no layout pass); CanvasScaler sets its canvas's scaleFactor each Update; the masks clip raycasts (Graphic).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing = Vector2.zero;
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight = -1f;
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public float scaleFactor = 1f;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight;
        public float referencePixelsPerUnit = 100f;

        /// <summary>
        /// The stub has no OnDisable, so the canvas keeps its last scaleFactor after the scaler is
        /// disabled; Unity resets it to 1.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            Handle();
        }

        protected virtual void Update()
        {
            Handle();
        }

        protected virtual void Handle()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace)
                return;
            // ConstantPhysicalSize falls through to scaleFactor here, while Unity derives the
            // scale from Screen.dpi. Unity also sets dynamicPixelsPerUnit on world-space canvases,
            // which this stub leaves alone.
            float s = scaleFactor;
            if (uiScaleMode == ScaleMode.ScaleWithScreenSize && referenceResolution.x > 0f && referenceResolution.y > 0f
                && Screen.width > 0 && Screen.height > 0)
            {
                float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
                if (screenMatchMode == ScreenMatchMode.Expand)
                    s = Mathf.Min(w, h);
                else if (screenMatchMode == ScreenMatchMode.Shrink)
                    s = Mathf.Max(w, h);
                else
                    s = Mathf.Pow(2f, Mathf.Lerp((float)System.Math.Log(w, 2), (float)System.Math.Log(h, 2), matchWidthOrHeight));
            }
            canvas.scaleFactor = s;
            canvas.referencePixelsPerUnit = referencePixelsPerUnit;
        }
    }

    public class Mask : UIBehaviour { }

    public class RectMask2D : UIBehaviour { }
}
