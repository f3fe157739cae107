/*
 * Publishes the reverse of this object's forward direction as the global shader vector
 * _FillLightPos, with w set to 1, in play and edit mode. Start sets it once, and Update resends it
 * only when the rotation differs from the last one sent.
 */
using UnityEngine;

namespace ArtHelper
{
    /// <summary>
    /// 补光管理
    /// </summary>
    [ExecuteInEditMode]
    public class FillLightManager : MonoBehaviour
    {
        Quaternion currentRotation;

        void Start()
        {
            Vector3 lightPos = -Vector3.Normalize(transform.forward);
            Vector4 v4LightAdd = new Vector4(lightPos.x, lightPos.y, lightPos.z, 1);
            Shader.SetGlobalVector("_FillLightPos", v4LightAdd);
            currentRotation = transform.rotation;
        }

        void Update()
        {
            if (transform.rotation != currentRotation)
            {
                Vector3 lightPos = -Vector3.Normalize(transform.forward);
                Vector4 v4LightAdd = new Vector4(lightPos.x, lightPos.y, lightPos.z, 1);
                Shader.SetGlobalVector("_FillLightPos", v4LightAdd);
                currentRotation = transform.rotation;
            }
        }
    }
}
