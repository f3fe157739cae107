/*
 * Blurs the camera image on a downsampled copy using two passes of the blur material. The material
 * property builds the material from blurShader through CheckShaderAndCreateMaterial and caches it
 * in blurMaterial; when it comes back null, the frame is copied through unchanged. Otherwise the
 * source is shrunk into one temporary texture, run through the shader into a second texture and
 * back, then stretched onto the destination.
 */
using UnityEngine;

public class CameraBlur : PostEffectsBase
{
    public Shader blurShader;
    private Material blurMaterial;

    public Material material {
        get {
            blurMaterial = CheckShaderAndCreateMaterial(blurShader, blurMaterial, false, false);
            return blurMaterial;
        }
    }

    [Range(0 ,5)]
    public int downSample = 2;
    public int samplerScale = 1;

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (material == null)
        {
            Graphics.Blit(src, dest);
            return;
        }
        // Each shift halves the size: downSample 2 on a 1920x1080 source gives 480x270. Both
        // temporaries are released at the end of the method.
        RenderTexture srcTex = RenderTexture.GetTemporary(src.width >> downSample, src.height >> downSample, 0, src.format);
        RenderTexture dstTex = RenderTexture.GetTemporary(src.width >> downSample, src.height >> downSample, 0, src.format);

        Graphics.Blit(src, srcTex);

        // This pass offsets only along y and the next pass only along x, with samplerScale as the
        // step, so the two passes together cover both axes.
        material.SetVector("_offsets", new Vector4(0.0f, samplerScale, 0.0f, 0.0f));
        Graphics.Blit(srcTex, dstTex, material, 0);

        material.SetVector("_offsets", new Vector4(samplerScale, 0.0f, 0.0f, 0.0f));
        Graphics.Blit(dstTex, srcTex, material, 0);

        Graphics.Blit(srcTex, dest);

        RenderTexture.ReleaseTemporary(srcTex);
        RenderTexture.ReleaseTemporary(dstTex);
    }
}
