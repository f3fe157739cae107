/*
 * Blends the camera image toward grey by amount, which can be faded over time. FadeIn records the
 * start and target values and starts a countdown. Update then lerps amount each frame until the
 * countdown ends, and OnRenderImage passes the current amount to the shader.
 */
using UnityEngine;

public class CameraGrey : PostEffectsBase
{
    public Shader shader;
    private Material greyMaterial;
    [Range(0.0f, 1.0f)]
    public float amount = 1.0f;

    float time;
    float timeTick;
    float targetAmount;
    float fromAmount;
    public Material material
    {
        get
        {
            greyMaterial = CheckShaderAndCreateMaterial(shader, greyMaterial, false, false);
            return greyMaterial;
        }
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (material != null)
        {
            material.SetFloat("_Amount", amount);
            Graphics.Blit(src, dest, material);
        }
        else
        {
            Graphics.Blit(src, dest);
        }
    }

    void Update()
    {
        if( timeTick > 0 )
        {
            timeTick -= Time.deltaTime;
            // With time 2, after 1.5 s timeTick is 0.5 and alpha is 0.75. The clamp pins the last
            // overshooting frame exactly on the target.
            float alpha = 1f - Mathf.Clamp01( timeTick / time );
            amount = Mathf.Lerp( fromAmount, targetAmount, alpha );
        }
    }

    public void FadeIn( float _amount ,float _time  )
    {
        fromAmount = amount;
        targetAmount = _amount;
        time = _time;
        // A zero or negative time never starts the countdown, so amount stays where it was instead
        // of jumping to the target.
        timeTick = _time;
    }
}
