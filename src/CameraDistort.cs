/*
 * Applies the DistortPostEffect shader to the attached camera's image, driven by a noise texture.
 * Awake creates the material once, or disables the component where image effects are unsupported.
 * Each rendered frame pushes NoiseTexture, heatTime and heatForce into the material before
 * blitting, and OnDestroy destroys the material.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class CameraDistort : MonoBehaviour {

  public Texture NoiseTexture;
  [Range(0, 1.5f)]
  public float heatTime = 0.03f;
  [Range(0, 0.1f)]
  public float heatForce = 0.02f;
  private Material _mat;

    public void Awake()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            Debug.LogError("DistortEffect are not supported on this platform.");
            enabled = false;
            return;
        }

        // This is the only place _mat is created, so if the support check fails, OnRenderImage
        // falls back to a plain copy.
        _mat = new Material(ShaderManager.Find("X/Camera/DistortPostEffect"));
    }

    public void OnDestroy()
    {
        NoiseTexture = null;
        if (null != _mat)
        {
            DestroyImmediate(_mat);
        }
    }

  public void OnRenderImage(RenderTexture source, RenderTexture destination)
  {
    if (_mat)
    {
      // The values are set on every frame, so inspector edits show up on the next rendered frame.
      _mat.SetTexture("_NoiseTex", NoiseTexture);
      _mat.SetFloat("_HeatTime", heatTime);
      _mat.SetFloat("_HeatForce", heatForce);

      Graphics.Blit (source, destination, _mat);
    }
    else
    {
      Graphics.Blit(source, destination);
    }
  }
}
