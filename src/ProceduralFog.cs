/*
 * Stores the eye fog settings and publishes them as the shader globals g_EyeFogColor and
 * g_EyeFogParams, both when the component is enabled and on every SetEyeFogParams call.
 */
using UnityEngine;

/// <summary>
/// Keeps the eye fog parameters and hands them to shaders as globals.
/// </summary>
public class ProceduralFog : MonoBehaviour
{
    public Color fogColor = Color.gray;
    public float fogDensity;
    public float fogStart;
    public float fogEnd = 100;

    public void SetEyeFogParams(Color color, float density, float start, float end)
    {
        fogColor = color;
        fogDensity = density;
        fogStart = start;
        fogEnd = end;
        Apply();
    }

    void OnEnable()
    {
        Apply();
    }

    void Apply()
    {
        Shader.SetGlobalColor("g_EyeFogColor", fogColor);
        // The w component is 1/(end - start), with the divisor floored at 0.0001. For example,
        // start 10 and end 60 give 0.02, while end <= start gives 10000.
        Shader.SetGlobalVector("g_EyeFogParams", new Vector4(fogDensity, fogStart, fogEnd, 1f / Mathf.Max(fogEnd - fogStart, 0.0001f)));
    }
}
