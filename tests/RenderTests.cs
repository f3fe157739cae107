/*
 * Exercises the rendering helpers on the camera test base. Covered are the shadow manager's
 * camera, texture and projection matrix; the camera post effects and their blits; a command-buffer
 * renderer; the shader global setter; the LOD locker; the fill light; UV animation and an arrow
 * animation. Every Graphics.blitted call is recorded in a list. The handler is hooked in the
 * constructor and unhooked in Dispose, so one test's blits never reach another's list. Most checks
 * read shader globals or material values after advancing frames with Frames.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ArtHelper;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class RenderTests : CameraInputTest
{
    /// <summary>
    /// One entry per blit in call order, so the tests can check how post effects chain their source
    /// and destination textures.
    /// </summary>
    readonly List<(Texture src, RenderTexture dst, Material mat)> blits = new List<(Texture, RenderTexture, Material)>();

    public RenderTests()
    {
        Graphics.blitted += OnBlit;
    }

    void OnBlit(Texture src, RenderTexture dst, Material mat) { blits.Add((src, dst, mat)); }

    public override void Dispose()
    {
        // Unhooked before the base teardown so no blit after this test lands in this instance's
        // list.
        Graphics.blitted -= OnBlit;
        base.Dispose();
    }

    static BoxCollider Box(string name, Vector3 position, Vector3 center, Vector3 size)
    {
        var box = new GameObject(name).AddComponent<BoxCollider>();
        box.transform.position = position;
        box.center = center;
        box.size = size;
        return box;
    }

    // Where the shadow matrix puts a world point.
    static Vector4 Project(Vector3 p)
    {
        // The point gets w 1, so the matrix's translation applies.
        return Shader.GetGlobalMatrix(ShadowManager.PROJECT_SHADOW_MATRIX_NAME) * new Vector4(p.x, p.y, p.z, 1);
    }

    /// <summary>
    /// Converting to Vector3 drops w, so w is compared separately; the sum is 0 only when all four
    /// components match.
    /// </summary>
    static float Gap(Vector4 a, Vector4 b) { return Vector3.Distance(a, b) + Mathf.Abs(a.w - b.w); }

    static T Make<T>(string name, string shader) where T : Renderer
    {
        var r = new GameObject(name).AddComponent<T>();
        r.sharedMaterial = new Material(Shader.Find(shader));
        return r;
    }

    [Fact]
    public void ShadowManagerProjectsTheCastersBoundsIntoTheShadowGlobals()
    {
        ShadowManager.Instance = null;
        var sm = new ShadowManager();
        sm.Create(128, 128);
        RenderTexture rt = sm.renderTexture;
        // The shadow camera is private, so it is read through reflection to check its target
        // texture, size and culling mask.
        var shadowCam = (Camera)typeof(ShadowManager).GetField("mRenderShadowCamera", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sm);
        Assert.True(rt.IsCreated() && shadowCam.orthographic && shadowCam.targetTexture == rt);
        Assert.Same(rt, Shader.GetGlobalTexture(ShadowManager.PROJECT_SHADOW_TEXTURE_NAME));
        var main = new GameObject("main").AddComponent<Camera>();
        main.tag = "MainCamera";
        main.gameObject.AddComponent<ShadowRenderer>();

        BoxCollider pet = Box("pet", new Vector3(4, 0, 4), Vector3.zero, Vector3.one);
        sm.AddOnlyCaster(pet, new Vector3(1, -1, 1), 12);
        Assert.False(Logged("Invalid collider"));
        // The size is already set after AddOnlyCaster, before any frame has run.
        Assert.Equal(4, shadowCam.orthographicSize);
        BoxCollider hero = Box("hero", new Vector3(3, 0, 4), Vector3.up, new Vector3(1, 2, 1));
        sm.AddOnlyCaster(hero, new Vector3(1, -1, 1), 12);
        Frames(1);
        // both is the centre of the pet and hero bounds together: x spans 2.5 to 4.5, y spans -0.5
        // to 2 and z spans 3.5 to 4.5, giving (3.5, 0.75, 4).
        Vector3 look = new Vector3(3, 1, 4), both = new Vector3(3.5f, 0.75f, 4);
        // The caster's centre must land in the middle of the shadow projection; the z is the depth
        // this setup is expected to produce there.
        Vector4 centred = new Vector4(0, 0, 19.9f / 99.9f, 1);
        Assert.True(Gap(centred, Project(look)) < 1e-4f);
        // One unit along the camera's right moves x by 0.25, so the projection spans 4 units to
        // each side of the centre.
        Assert.Equal(0.25f, Project(look + shadowCam.transform.right).x, 4);

        // Adding pet to hero widens the caster set, so the projection recentres on both boxes
        // together.
        sm.AddCaster(pet);
        Frames(1);
        Assert.Equal(0, ((Vector2)Project(both)).magnitude, 4);
        // With every caster removed, the camera draws nothing, and the matrix stays where it was
        // even though hero has moved.
        sm.RemoveAllCaster();
        hero.transform.position += Vector3.right;
        Frames(1);
        Assert.Equal(0, shadowCam.cullingMask);
        Assert.Equal(0, ((Vector2)Project(both)).magnitude, 4);

        BoxCollider lamp = Box("lamp", Vector3.zero, new Vector3(0, 2, 0), Vector3.one);
        sm.AddOnlyCaster(lamp, new Vector3(1, -1, 1), 12);
        Frames(1);
        // The lamp's collider centre is offset to (0, 2, 0), and that point, not the transform's
        // origin, becomes the projection's middle.
        Assert.True(Gap(centred, Project(new Vector3(0, 2, 0))) < 1e-4f);
        // Destroying the only caster's object has to empty the culling mask without any explicit
        // removal.
        Object.Destroy(lamp.gameObject);
        Frames(2);
        Assert.Equal(0, shadowCam.cullingMask);

        sm.Release();
        Frames(1);
        // Release drops the texture and the singleton, frees the render texture and destroys the
        // shadow camera; the destroyed camera compares equal to null.
        Assert.True(sm.renderTexture == null && ShadowManager.Instance == null && !rt.IsCreated() && shadowCam == null);
    }

    [Fact]
    public void PostEffectsSetTheirMaterialsAndBlitEveryFrame()
    {
        var cam = new GameObject("cam").AddComponent<Camera>();
        var blur = cam.gameObject.AddComponent<CameraBlur>();
        blur.blurShader = Shader.Find("X/Camera/Blur");
        blur.samplerScale = 2;
        var grey = cam.gameObject.AddComponent<CameraGrey>();
        grey.shader = Shader.Find("X/Camera/Grey");
        var distort = cam.gameObject.AddComponent<CameraDistort>();
        distort.NoiseTexture = new Texture2D(4, 4);
        distort.heatTime = 0.5f;
        Frames(1);

        Material blurMat = blur.material;
        // Blur blits twice with its own material.
        Assert.Equal(2, blits.Count(b => b.mat == blurMat));
        // The offsets follow samplerScale, here 2 on x.
        Assert.Equal(new Vector4(2, 0, 0, 0), blurMat.GetVector("_offsets"));
        Assert.Equal(1, grey.material.GetFloat("_Amount"));
        var last = blits.Last();
        // The distortion effect runs last and writes straight to the screen, which shows as a null
        // destination.
        Assert.True(last.dst == null && last.mat.shader.name == "X/Camera/DistortPostEffect" && last.mat.GetFloat("_HeatTime") == 0.5f);
        Assert.Same(distort.NoiseTexture, last.mat.GetTexture("_NoiseTex"));

        // After this call, _Amount moves from 1 down to 0: it is near half after 15 frames and
        // exactly 0 after 35.
        grey.FadeIn(0, 1);
        Frames(15);
        Assert.InRange(grey.material.GetFloat("_Amount"), 0.45f, 0.55f);
        Frames(20);
        Assert.Equal(0, grey.material.GetFloat("_Amount"));
        // The blur keeps its material across frames instead of making a new one.
        Assert.Same(blurMat, blur.material);
    }

    [Fact]
    public void PostEffectsWithoutShaderPassTheImageThrough()
    {
        var cam = new GameObject("cam").AddComponent<Camera>();
        cam.targetTexture = new RenderTexture(64, 64, 0);
        cam.gameObject.AddComponent<CameraBlur>();
        cam.gameObject.AddComponent<CameraGrey>();
        Frames(1);
        Assert.Equal(2, blits.Count);
        // Without shaders each effect still blits with no material. Blur's output feeds grey's
        // input, and grey writes into the camera's target texture.
        Assert.True(blits[0].mat == null && blits[1].mat == null && blits[0].dst == blits[1].src && blits[1].dst == cam.targetTexture);
    }

    [Fact]
    public void RenderWithCmdBuffDrawsItsTargetIntoItsTextureOnItsCamera()
    {
        var camA = new GameObject("camA").AddComponent<Camera>();
        var rw = camA.gameObject.AddComponent<RenderWithCmdBuff>();
        var model = Make<SkinnedMeshRenderer>("model", "X/Role");
        Make<MeshRenderer>("weapon", "X/Role").transform.SetParent(model.transform);
        // The weapon child is inactive, to check that SetTarget still accepts the hierarchy.
        model.transform.GetChild(0).gameObject.SetActive(false);
        rw.SetTarget(model.gameObject);
        rw.SetTextureSize(128, 64);
        Frames(1);
        Assert.True(rw.RenderTarget.width == 128 && rw.RenderTarget.height == 64 && model.updateWhenOffscreen);
        // Exactly one command buffer is expected on the first camera after one frame.
        CommandBuffer buf = camA.GetCommandBuffers(CameraEvent.AfterEverything).Single();

        var camB = new GameObject("camB").AddComponent<Camera>();
        rw.SetCamera(camB);
        Frames(1);
        Assert.Empty(camA.GetCommandBuffers(CameraEvent.AfterEverything));
        // Moving to a new camera removes the buffer from the old one and adds the same buffer
        // object to the new one.
        Assert.Same(buf, camB.GetCommandBuffers(CameraEvent.AfterEverything).Single());
    }

    [Fact]
    public void ShaderGlobalSetterAppliesResetsAndMergesALaterSetter()
    {
        // The singleton is cleared so the first setter created here becomes Instance.
        ShaderGlobalSetter.Instance = null;
        var sun = new GameObject("sun").AddComponent<Light>();
        sun.tag = "MainLight";
        sun.color = Color.red;
        sun.transform.forward = Vector3.down;
        var lamp = new GameObject("lamp").AddComponent<Light>();
        lamp.tag = "MainPointLight";
        lamp.range = 7;
        var first = new GameObject("scene").AddComponent<ShaderGlobalSetter>();
        first.xRayInten = 2.5f;
        Frames(1);
        // The light points down, and the global holds the opposite direction, (0, 1, 0), with w 1.
        Assert.True(Gap(new Vector4(0, 1, 0, 1), Shader.GetGlobalVector("g_WorldMainLightPos")) < 1e-4f);
        Assert.Equal(Color.red, Shader.GetGlobalColor("g_MainLightColor"));
        Assert.Equal(7, Shader.GetGlobalFloat("g_PointLightRange"));
        Assert.Equal(2.5f, Shader.GetGlobalFloat("g_XRayFresnelIntensity"));
        Assert.Equal(first.roleAmbientColor, Shader.GetGlobalColor("g_RoleAmbientColor"));
        Assert.True(Shader.IsKeywordEnabled("POINTLIGHT_ON") && Shader.IsKeywordEnabled("DYNAMIC_LIGHTMAP_ON") && !Shader.IsKeywordEnabled("_MATCAP"));
        first.CameraFocusPositionUpdate(Vector3.right);
        // The expected value is the focus point (1, 0, 0) raised by 3 on y, with w 0.
        Assert.Equal(new Vector4(1, 3, 0, 0), Shader.GetGlobalVector("g_PointLightPos"));
        // Resetting blackens the main light colour and switches the point light and fill light
        // keywords off.
        first.ResetShaderSettings();
        Assert.Equal(Color.black, Shader.GetGlobalColor("g_MainLightColor"));
        Assert.True(Shader.IsKeywordEnabled("POINTLIGHT_OFF") && !Shader.IsKeywordEnabled("_FILLLIGHT"));

        RenderSettings.fogColor = Color.blue;
        // A second setter is expected to merge its values into the existing instance and destroy
        // itself.
        var later = new GameObject("level").AddComponent<ShaderGlobalSetter>();
        later.desaturate = 0.3f;
        Frames(2);
        RenderSettings.fogColor = Color.gray;
        // The fog colour was changed after the merge and is still blue below, so the eye fog
        // global was taken when the later setter merged.
        Assert.True(ShaderGlobalSetter.Instance == first && later == null && first.desaturate == 0.3f);
        Assert.Equal(0.3f, Shader.GetGlobalFloat("g_desaturate"));
        Assert.Equal(Color.blue, Shader.GetGlobalColor("g_EyeFogColor"));
    }

    [Fact]
    public void ShaderLODLockerCapsAndFreesTheSkinnedMaterialsLOD()
    {
        var body = Make<SkinnedMeshRenderer>("body", "X/Role/Body");
        Make<SkinnedMeshRenderer>("cape", "X/Role/Cape").transform.SetParent(body.transform);
        body.transform.GetChild(0).gameObject.SetActive(false);
        var locker = body.gameObject.AddComponent<ShaderLODLocker>();
        // The Simple level is expected to cap each shader at a maximum LOD of 200, including the
        // inactive child's.
        locker.lockLOD = ShaderLOD.Simple;
        Frames(1);
        Assert.True(Shader.Find("X/Role/Body").maximumLOD == 200 && Shader.Find("X/Role/Cape").maximumLOD == 200);
        Object.Destroy(locker);
        Frames(1);
        // Destroying the locker puts -1 back on both shaders, lifting the cap.
        Assert.True(Shader.Find("X/Role/Body").maximumLOD == -1 && Shader.Find("X/Role/Cape").maximumLOD == -1);
    }

    [Fact]
    public void FillLightManagerSendsItsDirectionWhenItTurns()
    {
        var fill = new GameObject("fill").AddComponent<FillLightManager>();
        fill.transform.forward = Vector3.right;
        Frames(1);
        // The global is the opposite of the light's forward, with w 1.
        Assert.True(Gap(new Vector4(-1, 0, 0, 1), Shader.GetGlobalVector("_FillLightPos")) < 1e-4f);
        fill.transform.forward = Vector3.back;
        Frames(1);
        Assert.True(Gap(new Vector4(0, 0, 1, 1), Shader.GetGlobalVector("_FillLightPos")) < 1e-4f);
    }

    [Fact]
    public void UVAnimationPlaysItsFlipbookOnceAfterTheDelayAndScrollsInALoop()
    {
        var r = Make<MeshRenderer>("fx", "X/FX");
        // The object is inactive while it is configured, so the animation starts with the 2x2 grid
        // and 0.2 s delay once it is activated.
        r.gameObject.SetActive(false);
        var uv = r.gameObject.AddComponent<UVAnimation>();
        uv._XUnitNum = uv._YUnitNum = 2;
        uv._Delay = 0.2f;
        r.gameObject.SetActive(true);
        var cells = new List<Vector2>();
        for (int i = 0; i < 7; i++)
        {
            // Each frame advances time by just over 0.1 s, so every step lands a cell change clear
            // of the boundary.
            Frames(1, 0.101f);
            cells.Add(r.enabled ? r.material.GetTextureOffset("_MainTex") : -Vector2.one);
        }
        Vector2 a = new Vector2(0, 0.5f), b = Vector2.one * 0.5f, c = Vector2.zero, d = new Vector2(0.5f, 0);
        // -1 marks the frame where the renderer was still disabled during the delay. The cells
        // then run top left, top right, bottom left and bottom right, and stay on the last one
        // because the flipbook plays once.
        Assert.Equal(new[] { -Vector2.one, a, b, c, d, d, d }, cells);

        var scroll = Make<MeshRenderer>("scroll", "X/FX");
        scroll.gameObject.AddComponent<UVAnimation>()._PlayMode = UVAnimation.PLAY_MODE.LOOP;
        Frames(25, 0.1f);
        // After 2.5 s of looping, x is 1.5, so the scroll offset keeps growing past 1 rather than
        // wrapping.
        Assert.Equal(1.5f, scroll.material.GetTextureOffset("_MainTex").x, 3);
    }

    [Fact]
    public void ArrowAnimRunsFromStartToEndFacingItsPath()
    {
        var arrow = new GameObject("arrow").AddComponent<ArrowAnim>();
        Vector3 start = new Vector3(1, 1, 0), step = new Vector3(-0.3f, -0.4f, 0);
        arrow.StartAnim(start, start + step, 0.1f);
        for (int i = 0; i < 5; i++)
        {
            Frames(1);
            // The arrow is still at start after the first frame, then moves a fifth of the step on
            // each later frame.
            Near(start + step * (i * 0.2f), arrow.transform.localPosition);
        }
        // The arrow's up axis ends along the path's direction.
        Near(step.normalized, arrow.transform.up);
    }
}
