/*
 * On Start, sets maximumLOD to lockLOD on the shader of every shared material of each
 * SkinnedMeshRenderer beneath this object, inactive ones included. On destroy it sets those
 * shaders back to -1. Shaders are shared assets, so the cap affects every material that uses them,
 * not only this object.
 */
using UnityEngine;

public class ShaderLODLocker : MonoBehaviour
{
    /// <summary>
    /// Shader
    /// </summary>
    Renderer[] arrRenders;

    Material[] mMaterials;

    public ShaderLOD lockLOD = ShaderLOD.Fantastic;
    void Start()
    {
        //寻找带有Renderer的游戏物体
        arrRenders = GetComponentsInChildren<SkinnedMeshRenderer>(true);
        //循环临时渲染对象
        for (int i = 0; i < arrRenders.Length; i++)
        {

            mMaterials = arrRenders[i].sharedMaterials;
            if (mMaterials == null)
            {
                continue;
            }

            Material kMat = null;
            for (int j = 0; j < mMaterials.Length; j++)
            {
                kMat = mMaterials[j];
                if (kMat == null)
                {
                    continue;
                }

                // Logs each shader's previous maximumLOD at error level before it is overwritten.
                GLogger.Error("kMat.shader.maximumLOD:{0}", kMat.shader.maximumLOD);
                kMat.shader.maximumLOD = (int)lockLOD;
            }
        }

    }

    void OnDestroy()
    {
        // This is null when Start never ran, as for an object destroyed without ever being
        // enabled.
        if (arrRenders == null)
        {
            return;
        }
        for (int i = 0; i < arrRenders.Length; i++)
        {
            mMaterials = arrRenders[i].sharedMaterials;
            if (mMaterials == null)
            {
                continue;
            }

            Material kMat = null;
            for (int j = 0; j < mMaterials.Length; j++)
            {
                kMat = mMaterials[j];
                if (kMat == null)
                {
                    continue;
                }

                kMat.shader.maximumLOD = -1;
            }
        }
    }
}
