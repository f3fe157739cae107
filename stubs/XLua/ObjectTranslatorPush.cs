// Replacement for XLua's generated typed push helpers on ObjectTranslator, one per type that the wraps push.
using System;
using UnityEngine;

namespace XLua
{
    public partial class ObjectTranslator
    {
        /// <summary>
        /// Each helper here only forwards to the generic Push, while XLua's generated helpers push
        /// these structs and enums through per-type code.
        /// </summary>
        public void PushBaseUnitProxyState(IntPtr L, BaseUnitProxy.State v) => Push(L, v);
        public void PushBloomProNSEffectsQuality(IntPtr L, BloomProNS.EffectsQuality v) => Push(L, v);
        public void PushBodyPartBodyPartState(IntPtr L, BodyPart.BodyPartState v) => Push(L, v);
        public void PushCameraControlCameraMode(IntPtr L, CameraControl.CameraMode v) => Push(L, v);
        public void PushGeometryMeshRendererGeometryType(IntPtr L, GeometryMeshRenderer.GeometryType v) => Push(L, v);
        public void PushShaderLOD(IntPtr L, ShaderLOD v) => Push(L, v);
        public void PushUIJoyStickAxisOption(IntPtr L, UIJoyStick.AxisOption v) => Push(L, v);
        public void PushUnityEngineColor(IntPtr L, Color v) => Push(L, v);
        public void PushUnityEngineFontStyle(IntPtr L, FontStyle v) => Push(L, v);
        public void PushUnityEngineUIGUIScrollRectMovementType(IntPtr L, UnityEngine.UI.GUIScrollRect.MovementType v) => Push(L, v);
        public void PushUnityEngineUIGUIScrollRectScrollbarVisibility(IntPtr L, UnityEngine.UI.GUIScrollRect.ScrollbarVisibility v) => Push(L, v);
        public void PushUnityEngineUIGridLayoutGroupAxis(IntPtr L, UnityEngine.UI.GridLayoutGroup.Axis v) => Push(L, v);
        public void PushUnityEngineVector2(IntPtr L, Vector2 v) => Push(L, v);
        public void PushUnityEngineVector3(IntPtr L, Vector3 v) => Push(L, v);
    }
}
